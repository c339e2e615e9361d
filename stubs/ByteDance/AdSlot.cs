// Stand-in for the ByteDance.Union AdSlot and its Builder.
namespace ByteDance.Union
{
    public sealed class AdSlot
    {
        internal string rewardName;
        internal int rewardAmount;

        public sealed class Builder
        {
            readonly AdSlot slot = new AdSlot();

            /// <summary>
            /// The code id is dropped in this stub, unlike the SDK, whose slot sends it with the ad
            /// request.
            /// </summary>
            public Builder SetCodeId(string codeId)
            {
                return this;
            }

            public Builder SetSupportDeepLink(bool support)
            {
                return this;
            }

            public Builder SetImageAcceptedSize(int width, int height)
            {
                return this;
            }

            public Builder SetRewardName(string rewardName)
            {
                slot.rewardName = rewardName;
                return this;
            }

            public Builder SetRewardAmount(int rewardAmount)
            {
                slot.rewardAmount = rewardAmount;
                return this;
            }

            public Builder SetUserID(string userId)
            {
                return this;
            }

            public Builder SetMediaExtra(string mediaExtra)
            {
                return this;
            }

            public Builder SetOrientation(AdOrientation orientation)
            {
                return this;
            }

            public AdSlot Build()
            {
                return slot;
            }
        }
    }
}

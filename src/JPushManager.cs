/*
 * On iOS and Android, starts the push plugin, keeps its registration id and handles
 * double-pressing Back to quit. Every 180 seconds of frame time, and on quit, it sends a GET
 * request carrying the id and a future timestamp. Init is given this GameObject's name, and the
 * On… handlers only log their payload, most of them keeping the last one in str_unity.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class JPushManager : UnitySingleton<JPushManager>
{
    private int callbackId;

    string defaultUrl = "https://push.example/dhh-server/web/index.php?r=dhh-msg/ping&regId=";
    /// <summary>
    /// Rebuilt from defaultUrl on every GetRequest call.
    /// </summary>
    string url = "";//请求数据用地址 默认地址+devId
    private string regisId;
    public string RegisId
    {
        get { return regisId; }
        set { regisId = value; }
    }
    // Use this for initialization
    void Start()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            //开启公信道其他推送功能参考 ：https://github.com/jpush/jpush-unity3d-plugin
            JPush.JPushBinding.SetDebug(true);//是否开启调试
            JPush.JPushBinding.Init(gameObject.name);
            // RegisId stays null on other platforms, and GetRequest then appends nothing for it.
            RegisId = JPush.JPushBinding.GetRegistrationId();
        }

    }

    float pushTime;//上次推送时间记录
    float quitTime;//退出键连按时间记录
    /// <summary>
    /// Seconds between server pings.
    /// </summary>
    float maxPushTime = 180;//推送开关时长
    float maxQuitTime = 1;//退出键连按时长
    string str_unity = "";
    // Update is called once per frame
    void Update()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            //退出功能
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The first Back press shows a hint and opens a one-second window; a second press
                // inside it quits. Presses 0.5 s apart quit, while presses 1.5 s apart just show
                // the hint twice.
                if (quitTime <= 0)
                {
                    //显示退出提示
                    quitTime = maxQuitTime;
                    UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("再按一次返回键退出!");
                }
                else
                {
                    Application.Quit();
                }
            }
            if (quitTime > 0)
                quitTime -= Time.deltaTime;

            // pushTime starts at 0, so the first Update sends a ping at once and each later one
            // follows about 180 s after.
            if (pushTime <= 0)
            {
                StartCoroutine("GetRequest", url);
                pushTime = maxPushTime;//短暂开启相应工人推送
            }
            else
                pushTime -= Time.deltaTime;
        }
    }

    void OnApplicationQuit()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            StartCoroutine("GetRequest", url);//退出前发送离线推送
        }
    }

    //唯一推送码请求
    IEnumerator GetRequest(string uri)
    {
        url = defaultUrl +RegisId;//每次在url后添加设备ID
        // Whole UTC seconds: the fixed tick offset is subtracted and the result divided by
        // 10,000,000.
        long timeStamp = (int)((System.DateTime.UtcNow.Ticks - 621355968000000000L) / 10000000);
        if (UnitySingleton<DataManager>.Instance.userData.offLineCollect_6h)
        {
            // msgTime is now plus the offline cap: 21600 with the six-hour flag, 7200 without,
            // matching CollectManager's limits. For example, now at 1,000,000 without the flag
            // sends 1,007,200.
            url += "&msgTime="+ (timeStamp+21600);
        }
        else
        {
            url += "&msgTime=" + (timeStamp+7200);
        }
        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            yield return uwr.SendWebRequest();

            // Only transport failures take this branch. An HTTP error status still falls to the
            // else branch, which logs the body.
            if (uwr.isNetworkError)
            {
                Debug.Log("Error While Sending:" + uwr.error);
            }
            else
            {
                Debug.Log("Received:" + uwr.downloadHandler.text);
            }
        }
    }

    /// <summary>
    /// 自定义消息回调(短信)
    /// </summary>
    /// <param name="jsonStr"></param>
    private void OnReceiveMessage(string jsonStr)
    {
        Debug.Log("recv----message-----" + jsonStr);
        str_unity = jsonStr;
    }


    /// <summary>
    /// 这个消息是极光推送sdk自行处理的
    /// 收到的是通知的内容
    /// 这里无法获得额外的消息内容
    /// </summary>
    /// <param name="jsonStr"></param>
    private void OnReceiveNotification(string jsonStr)
    {
        Debug.Log("recv---notification---" + jsonStr);
    }


    /// <summary>
    /// 这个是推送消息被用户自己处理时返回的通知
    /// </summary>
    /// <param name="jsonStr"></param>
    private void OnOpenNotification(string jsonStr)
    {
        Debug.Log("recv---openNotification---" + jsonStr);
        str_unity = jsonStr;
    }

    private void OnJPushTagOperateResult(string result)
    {
        Debug.Log("JPush tag operate result: " + result);
        str_unity = result;
    }

    private void OnJPushAliasOperateResult(string result)
    {
        Debug.Log("JPush alias operate result: " + result);
        str_unity = result;
    }

    /// <summary>
    /// 获取注册ID
    /// </summary>
    /// <param name="result"></param>
    private void OnGetRegistrationId(string result)
    {
        Debug.Log("JPush on get registration Id: " + result);
        str_unity = "JPush on get registration Id: " + result;
    }

    /// <summary>
    /// 设置手机号码的回调
    /// </summary>
    /// <param name="result"></param>
    private void OnMobileNumberOperatorResult(string result)
    {
        Debug.Log("JPush On Mobile Number Operator Result: " + result);
        str_unity = "JPush On Mobile Number Operator Result: " + result;
    }

}

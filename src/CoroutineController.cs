/*
 * An empty singleton component with no members beyond what UnitySingleton gives it.
 */
using UnityEngine;
using LitJson;
public class CoroutineController : UnitySingleton<CoroutineController>
{
}

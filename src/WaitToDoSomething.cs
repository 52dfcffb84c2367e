/*
 * Runs a callback after a delay by starting a coroutine on the persistent SingletonMono object, so
 * pending calls survive scene loads.
 */
using System;
using System.Collections;

public class WaitToDoSomething : SingletonMono<WaitToDoSomething>
{
    public void WaitForTimeToDo(float time, Action del)
    {
        StartCoroutine(WaitForTime(time, del));
    }

    /// <summary>
    /// 等待指定时间，再做一件事
    /// </summary>
    IEnumerator WaitForTime(float time, Action del)
    {
        UnityEngine.Debug.Log("等待" + time + "秒");
        yield return new UnityEngine.WaitForSeconds(time);
        del?.Invoke();
    }
}

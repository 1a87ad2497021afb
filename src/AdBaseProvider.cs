/*
 * Sets up ad providers: each provider checks which ad types it supports and tracks one ad request
 * until it finishes. A subclass calls ObserveRequestState, which marks the result Waiting and
 * starts a coroutine through Async. That coroutine times out after timeOut seconds, passes the
 * result to the ad type's selector, and waits until showing is allowed and the result is finished.
 * It then calls OnFinished and sets the state back to Undefined. The generic subclass stores the
 * first constructed instance of exactly type T as its static Instance.
 */
using System;
using System.Collections;
using Galvomex;
using UnityEngine;
using Debug = Galvomex.Debug;

public interface IBaseAdProvider
{
    AdTypes SupportedAdTypes { get; }
    string Identifier { get; }
    bool Supports(AdTypes type);

    void Reset(AdTypes adtype);
}

public abstract class AdBaseProvider<T> : AdBaseProvider where T : AdBaseProvider<T>
{
    private static T instance;

    protected AdBaseProvider()
    {
        // Only the first instance is stored; later constructions still complete, but Instance
        // keeps pointing at the first one.
        if (instance != null)
        {
            Debug.LogError("Instance already exists! - skip");
            return;
        }

        // Stops a further subclass of T from registering itself as T's instance.
        if (GetType() != typeof(T))
        {
            Debug.LogError("Unexpected Type! - skip");
            return;
        }

        instance = this as T;
    }

    public static T Instance
    {
        get { return instance; }
    }
}

public abstract class AdBaseProvider : IBaseAdProvider
{
    protected const float AD_DEFAULT_TIME_OUT = 10.0f;

    public abstract AdTypes SupportedAdTypes { get; }
    public abstract string Identifier { get; }
    public abstract void Reset(AdTypes adtype);

    protected abstract void OnFinished(AdRequestResult result);

    protected AdBaseProvider()
    {
    }

    public bool Supports(AdTypes type)
    {
        // Every flag in type must be supported; a combined type passes only if each of its flags
        // is set in SupportedAdTypes.
        return (SupportedAdTypes & type) == type;
    }

    protected void ObserveRequestState(AdTypes adType, AdRequestResult currentResult, Func<bool> allowedToShowAd, float timeOut = AD_DEFAULT_TIME_OUT)
    {
        currentResult.SetState(RequestResultState.Waiting);
        Async.Execute(() =>
                          {
                              return CoObserveRequestState(adType, currentResult, timeOut, allowedToShowAd);
                          }
                      , null, false);
    }

    private IEnumerator CoObserveRequestState(AdTypes adType, AdRequestResult currentResult, float timeOut, Func<bool> allowedToShowAd)
    {
        float elapsedTime = 0.0f;
        while (currentResult.State == RequestResultState.Waiting)
        {
            yield return new WaitForEndOfFrame();
            // Summing Time.deltaTime once per frame means the timeout counts scaled game time, not
            // wall-clock time.
            elapsedTime += Time.deltaTime;
            if (elapsedTime > timeOut)
            {
                currentResult.SetState(RequestResultState.TimeOut, string.Format("Time Out: {0} seconds", timeOut));
                break;
            }
        }

        Ads.GetSelector(adType).ProcessRequestResult(currentResult);

        if (currentResult.State == RequestResultState.Ready)
        {
            while (allowedToShowAd != null && !allowedToShowAd())
            {
                yield return new WaitForSeconds(.1f);
            }
        }

        if (currentResult.IsFinished()) //failed or timeout
        {
            Finished(currentResult);
        }
        else
        {
            while (!currentResult.IsFinished()) //OnFinish got called
            {
                yield return new WaitForSeconds(.1f);
            }

            Ads.GetSelector(adType).ProcessRequestResult(currentResult);

            Finished(currentResult);
        }
    }

    private void Finished(AdRequestResult result)
    {
        OnFinished(result);
        // The state is reset after the callback, so the same result object reads as idle until the
        // next ObserveRequestState call.
        result.SetState(RequestResultState.Undefined);
    }
}

/*
 * Keeps lifetime game counters, saved to a binary file, and seasonal counters held only in memory,
 * behind one persistent component. Awake finds or creates the instance, loads the saved totals and
 * zeroes the seasonal array. Save writes only the lifetime data, to a demo or normal file chosen
 * by InGame.DemoClicked.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable()] //Allows serialization
public class MetricSaveData : ISerializable {
    public int[] mData;

    public MetricSaveData() {
        mData = new int[(int)GameStats.GS_NUMBER];
    }

    public MetricSaveData(SerializationInfo info, StreamingContext ctxt) {
        mData = (int[])info.GetValue("mData", typeof(int[]));
        // A saved array shorter than GS_NUMBER is copied into a full-length one with the new slots
        // set to zero, so files written with fewer stats still load. Longer arrays are kept as
        // read.
        if(mData.Length < (int)GameStats.GS_NUMBER) {
            int[] data = new int[(int)GameStats.GS_NUMBER];
            for(int i = 0; i < (int)GameStats.GS_NUMBER; ++i) {
                if(i < mData.Length) {
                    data[i] = mData[i];
                } else {
                    data[i] = 0;
                }
            }
            mData = data;
        }
        
        if(mData == null) {
            mData = new int[(int)GameStats.GS_NUMBER];
        }
    }
    public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
        info.AddValue("mData", mData);
    }
}

public class Metrics : MonoBehaviour {
    //Use Singleton
    private static Metrics mInstance;

    private MetricSaveData mMetrics;

    private int[] mSeasonalData;

    #region MonoBehaviour Functions
    private void Awake() {
        // Reuses a Metrics already in the scene, or else creates one. AddComponent runs the new
        // component's own Awake as well.
        if (mInstance == null) {
            mInstance = FindObjectOfType(typeof(Metrics)) as Metrics;
            if (mInstance == null) {
                CreateMetrics();
            }
        }

        DontDestroyOnLoad(mInstance.gameObject);
        Load();
        mSeasonalData = new int[(int)SeasonalStats.SS_NUMBER];
        ClearSeasonalData();
    }
    #endregion

    #region Static Functions
    /// <summary>
    /// Creates the component on demand, so callers never receive null.
    /// </summary>
    public static Metrics GetInstance() {
        if (mInstance == null) {
            CreateMetrics();
        }

        return mInstance;
    }
    #endregion

    #region Getters/Setters
    public int GetMetricCount(SeasonalStats metric) { return mSeasonalData[(int)metric]; }
    public int GetMetricCount(GameStats metric) { return mMetrics.mData[(int)metric]; }
    public void SetMetricCount(GameStats metric, int count) { mMetrics.mData[(int)metric] = count; }
    public void SetMetricCount(SeasonalStats metric, int count) { mSeasonalData[(int)metric] = count; }
    #endregion

    #region IncrementMetricCount
    public void IncrementMetricCount(GameStats metric) { mMetrics.mData[(int)metric]++; }
    public void IncrementMetricCount(SeasonalStats metric) { mSeasonalData[(int)metric]++; }
    #endregion

    public void AddToMetricCount(GameStats metric, int amount) { mMetrics.mData[(int)metric] += amount; }
    public void AddToMetricCount(SeasonalStats metric, int amount) { mSeasonalData[(int)metric] += amount; }

    public void ClearSeasonalData() {
        for (int i = 0; i < (int)SeasonalStats.SS_NUMBER; ++i) {
            SetMetricCount((SeasonalStats)i, 0);
        }
    }

    public void Save() {
        if (Application.isWebPlayer) { return; }
        Utilities.Instance.Save(InGame.DemoClicked ? "demo_metrics.bcs" : "metrics.bcs", mMetrics);
    }

    /// <summary>
    /// Clears lifetime totals in memory only; the file changes at the next Save.
    /// </summary>
    public void Reset() {
        mMetrics = new MetricSaveData();
        ClearSeasonalData();
    }

    private void Load() {
        if (!Application.isWebPlayer) {
            // On the web player nothing is read, and a failed load leaves mMetrics null. Both
            // cases fall through to a fresh all-zero set.
            mMetrics = (MetricSaveData)
                Utilities.Instance.Load(InGame.DemoClicked ? "demo_metrics.bcs" : "metrics.bcs");
        }
        if(mMetrics == null) {
            mMetrics = new MetricSaveData();
            for (int i = 0; i < (int)GameStats.GS_NUMBER; ++i) {
                mMetrics.mData[i] = 0;
            }
        }
    }

    private static void CreateMetrics() {
        GameObject metricsObj = new GameObject("Metrics");
        mInstance = metricsObj.AddComponent<Metrics>();
    }

}

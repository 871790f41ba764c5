/*
 * Keeps the garden plots of placed gardens growing and sends their changed data to the web service
 * in batches. StartUpdating matches each plot in the house to the household's saved data by
 * position. It then runs a one-second Timer whose tick updates every plot and posts the queued
 * data once enough ticks have passed. QueuePlotUpdateForPost collects changed data, and the lowest
 * priority number queued sets how many ticks the post waits. CreateAndAddNewPlot gives unsaved
 * plots temporary ids of 0 or less, and Reset empties the plot list and the queue.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BrinoVia.WebServices.ReturnObjects.Structs;

public class GardenPlotManager
{
    private const float UPDATE_INTERVAL = 1.0f; // seconds between plot updates

    /// <summary>
    /// Created on first use by Instance; the class is not a component, so it is built with new.
    /// </summary>
    private static GardenPlotManager _instance = null;

    public bool overrideGrowWiltTimes = false;

    private List<GardenPlot> _plots = new List<GardenPlot>();
    private List<GardenPlotData> _pendingPosts = new List<GardenPlotData>();
    /// <summary>
    /// int.MaxValue means no post is scheduled, because the tick count does not reach it until
    /// QueuePlotUpdateForPost lowers it.
    /// </summary>
    private int _postPriority = int.MaxValue;
    private int _ticksSincePost = 0;
    /// <summary>
    /// Counts down, so new plots get 0, -1, -2 and so on.
    /// </summary>
    private long _nextUnsavedPlotID = 0;
    private Timer _updateTimer;

    public static GardenPlotManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GardenPlotManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Looked up by scene path on every use, so the GlobalDataModel object must exist whenever this
    /// is read.
    /// </summary>
    private GlobalDataModel globalDataModel
    {
        get { return GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>(); }
    }

    /// <summary>
    /// finds the gardens placed in the house, gives their plots the saved data and starts growing them
    /// </summary>
    public void StartUpdating()
    {
        Household household = globalDataModel.YourHousehold;
        GardenFarm[] farms = GameObject.Find("House Architecture/Items").GetComponentsInChildren<GardenFarm>();
        foreach (GardenFarm farm in farms)
        {
            List<GardenPlotData> plotDatas = household.GetGardenPlots(farm.GardenID);
            foreach (GardenPlot plot in farm.plots)
            {
                // Each plot object is named by its position number; a name that is not a number
                // makes Convert.ToInt32 throw.
                int pos = Convert.ToInt32(plot.name);
                GardenPlotData data = plotDatas.Find(d => d.Position == pos);
                // Plots with no saved data are not added, so the timer never updates them.
                if (data == null)
                {
                    continue;
                }
                plot.Init(data, data.PlotType == PlantSeedType.DIRT.typeID ? ePlantStage.DIRT : ePlantStage.undetermined); // the stage (and its model) follows from the time planted
                plot.UpdateState();
                this._plots.Add(plot);
            }
        }

        // The timer object is created once, under the data model; later calls only restart it.
        if (this._updateTimer == null)
        {
            GameObject timerObject = new GameObject("GardenPlotManager-UpdateTimer");
            timerObject.transform.parent = globalDataModel.transform;
            this._updateTimer = timerObject.AddComponent<Timer>();
            this._updateTimer.delay = UPDATE_INTERVAL;
            this._updateTimer.call = OnUpdateTimer;
        }
        this._updateTimer.reset();
        this._updateTimer.start();
    }

    private void OnUpdateTimer(Timer timer)
    {
        // Plot objects destroyed since the last tick compare equal to null and are dropped here.
        this._plots.RemoveAll(plot => plot == null);
        foreach (GardenPlot plot in this._plots)
        {
            plot.UpdateState(true);
        }

        // a plot update waits as many ticks as its priority, so several changes go in one post
        this._ticksSincePost++;
        // For example, queueing at priority 3 posts on the third tick. If priority 1 is queued
        // after one tick, the count restarts and both changes go out on the next tick.
        if (this._pendingPosts.Count > 0 && this._ticksSincePost >= this._postPriority)
        {
            globalDataModel.UpdateGardenPlots(this._pendingPosts.ToArray());
            this._pendingPosts.Clear();
            this._postPriority = int.MaxValue;
            this._ticksSincePost = 0;
        }

        // Restarting the timer here makes it repeat once per interval.
        timer.reset();
        timer.start();
    }

    public void Reset()
    {
        this._plots.Clear();
        this._pendingPosts.Clear();
        this._postPriority = int.MaxValue;
    }

    public void QueuePlotUpdateForPost(GardenPlotData plotData, int priority)
    {
        if (!this._pendingPosts.Contains(plotData))
        {
            this._pendingPosts.Add(plotData);
        }
        // An equal or larger number leaves the count running, so it cannot delay a post that is
        // already due.
        if (priority < this._postPriority)
        {
            this._postPriority = priority;
            this._ticksSincePost = 0;
        }
    }

    /// <summary>
    /// gives a plot that has never been saved its data; until the webservice gives it an id it has a temporary one (0 or less)
    /// </summary>
    public GardenPlot CreateAndAddNewPlot(GardenPlot plot, int plotType = 0, int plotState = ePlantStage.DIRT)
    {
        Transform farmTransform = plot.transform;
        // Climbs the parents to the enclosing GardenFarm; a plot outside any farm runs out of
        // parents and throws.
        while (farmTransform.GetComponent<GardenFarm>() == null)
        {
            farmTransform = farmTransform.parent;
        }
        GardenFarm farm = farmTransform.GetComponent<GardenFarm>();
        GardenPlotData data = new GardenPlotData();
        data.PlacedItemID = farm.GardenID;
        data.Position = Convert.ToInt32(plot.name);
        // The first new plot gets id 0, the next -1, and so on.
        data.PlotID = this._nextUnsavedPlotID--;
        data.PlotType = plotType;
        data.Planted = DateTime.Now.ToUniversalTime();

        plot.Init(data, plotState);
        this._plots.Add(plot);
        return plot;
    }

    public GardenPlot GetPlotByPlotID(long plotID)
    {
        // Skips destroyed plots that are still in the list.
        return this._plots.Find(plot => plot != null && plot.PlotID == plotID);
    }

    public void ReassignPlotID(GardenPlot plot, long newId)
    {
        plot.PlotID = newId;
    }

    public bool IsStoreItemAGarden(StoreItem item)
    {
        HouseholdStoreItem householdItem = item as HouseholdStoreItem;
        if (householdItem == null)
        {
            return false;
        }
        HouseholdItem definition = HouseholdItemManager.getHouseholdItemByID(householdItem.uid);
        if (definition == null)
        {
            return false;
        }
        // Non-household items and unknown uids have already returned false. Otherwise the item
        // counts as a garden if the prefab of its first furniture entry has a GardenFarm
        // component.
        GameObject prefab = Resources.Load("GameItems/" + definition.furnitureItems[0].definitionName, typeof(GameObject)) as GameObject;
        return prefab != null && prefab.GetComponent<GardenFarm>() != null;
    }
}

/*
 * Answers clicks on garden plots and plants chosen seeds, through one shared instance made lazily,
 * not a MonoBehaviour. A click is traced up to its GardenPlot, which is registered with
 * GardenPlotManager if not yet initialized, and then handled by its state. A dirt plot is
 * remembered in _selectedPlot while the seed selection panel is brought in. HandlePlantSeedInPlot
 * then plants in that remembered plot, so it works only after such a click.
 */
using UnityEngine;
using System;

public class PlantAndHarvestController
{
    /// <summary>
    /// Created on the first read of instance and never replaced afterwards.
    /// </summary>
    private static PlantAndHarvestController _instance = null;

    /// <summary>
    /// Set by a click on a dirt plot and cleared after planting. A click on a second dirt plot
    /// before planting replaces the first.
    /// </summary>
    private GardenPlot _selectedPlot;

    public static PlantAndHarvestController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlantAndHarvestController();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Looked up by path on each read, so the data model object must exist whenever Harvest runs.
    /// </summary>
    private GlobalDataModel globalDataModel
    {
        get { return GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>(); }
    }

    /// <summary>
    /// the player clicked a garden plot: an empty plot asks for a seed, a grown one is harvested, a wilted one watered or cleared
    /// </summary>
    public void HandleGardenPlotAction(GameObject plotObject)
    {
        // the click may have hit a part of the plot
        Transform hit = plotObject.transform;
        // Climbs from the clicked object through its parents. For example, a child two levels
        // under the plot reaches it in two steps, and reaching the root with none found gives
        // null.
        while (hit != null && hit.GetComponent<GardenPlot>() == null)
        {
            hit = hit.parent;
        }
        GardenPlot plot = hit != null ? hit.GetComponent<GardenPlot>() : null;
        if (plot == null)
        {
            Debug.LogError("Garden plot action on an object without a GardenPlot: " + plotObject.name);
            return;
        }

        // An uninitialized plot is registered before its state is read below.
        if (!plot.Initialized)
        {
            GardenPlotManager.Instance.CreateAndAddNewPlot(plot);
        }

        switch (plot.PlotState)
        {
            case ePlantStage.DIRT:
                this._selectedPlot = plot;
                UIPanelManager.instance.BringIn("SeedSelectionPanel");
                break;

            // Both early stages show the same wait popup, with the plot's remaining growth time.
            case ePlantStage.SEED:
            case ePlantStage.growing:
                EZGUIController.AddPopup("Still Growing", "\n\nYour " + plot.PlotType.name + " will be ready in " + plot.WaitTimeForGrowth);
                break;

            case ePlantStage.FINISHED:
                Harvest(plot);
                break;

            case ePlantStage.WILTED:
            case ePlantStage.WILTED_DONE:
                // Only flowers are watered, and only watering is tracked; every other wilted plant
                // is cleared.
                if (plot.PlotType.category == PlantSeedType.CATEGORY_FLOWER)
                {
                    plot.WaterPlot(true);
                    GATrackingSingleton.GenericEvent(TrackingEvent.GARDENING_MAINTENANCE);
                }
                else
                {
                    plot.ClearPlot(true);
                }
                break;
        }
    }

    private void Harvest(GardenPlot plot)
    {
        PlantSeedType type = plot.PlotType;
        Household household = globalDataModel.YourHousehold;
        // The plot's food and sale values go to the household before the plot is cleared. For
        // example, foodValue 5 and saleValue 20 add 5 food and 20 coins.
        household.AddFood(type.foodValue);
        household.AddToBankBalance(type.saleValue);
        plot.ClearPlot(true);

        GATrackingSingleton.GenericEvent(TrackingEvent.GARDENING_HARVEST);
        EZGUIController.AddPopup("Harvest", "\n\nYou harvested your " + type.name + " for " + type.saleValue + " coins and " + type.foodValue + " food.");
    }

    /// <summary>
    /// plants the seed chosen in the seed selection panel in the plot last clicked
    /// </summary>
    public void HandlePlantSeedInPlot(PlantSeedType seedType)
    {
        // Reached without a prior click on a dirt plot, or a second time after planting; it logs
        // and plants nothing.
        if (this._selectedPlot == null)
        {
            Debug.LogError("No garden plot selected to plant a " + seedType.name + " in.");
            return;
        }

        this._selectedPlot.PlantSeed(seedType, true);
        // Cleared so that the same selection cannot be planted twice.
        this._selectedPlot = null;
        GATrackingSingleton.GenericEvent(TrackingEvent.GARDENING_PURCHASE);
    }
}

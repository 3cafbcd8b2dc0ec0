/*
 * Uploads the stored tournament wild cards to the server and reports the outcome on
 * onWildCardSynced. SyncWildCard attaches three callbacks and sends the request; whichever
 * callback runs detaches all three and dispatches the result. A settings flag records whether a
 * sync is still needed, and it is cleared only after a successful upload.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WildCardService
{
    private PurchaseStoreEncryptedDb purchaseStore;
    private SettingsStore settingsStore;
    private Signal1 wildCardSyncSuccess = new Signal1(typeof(Boolean));
    private Signal1 wildCardSyncFailure = new Signal1(typeof(String));
    private Signal1 wildCardSyncStFailure = new Signal1(typeof(LitJson.JsonData));
    internal readonly Signal1 _wildCardSynced = new Signal1(typeof(Boolean));

    public WildCardService(SettingsStore settingsStore, PurchaseStoreEncryptedDb purchaseStore)
    {
        this.purchaseStore = purchaseStore;
        this.settingsStore = settingsStore;
    }

    public virtual Signal1 onWildCardSynced
    {
        get
        {
            return _wildCardSynced;
        }
    }

    public virtual void SyncWildCard()
    {
        addListeners();
        // Listeners are attached before the request is sent, so a quick answer is not missed.
        Server.savePlayerWildCards(purchaseStore.retrieveSetting("WildCardsForTournament"), wildCardSyncSuccess, wildCardSyncFailure, wildCardSyncStFailure);
    }

    private void addListeners()
    {
        wildCardSyncSuccess.add(updateWildCardSuccess);
        wildCardSyncFailure.add(updateWildCardFailure);
        wildCardSyncStFailure.add(updateWildCardStFailure);
    }

    private void removeListeners()
    {
        wildCardSyncSuccess.remove(updateWildCardSuccess);
        wildCardSyncFailure.remove(updateWildCardFailure);
        wildCardSyncStFailure.remove(updateWildCardStFailure);
    }

    private void updateWildCardSuccess(Boolean status)
    {
        removeListeners();
        // A false status from the server still dispatches false but leaves the sync flag set.
        if(status)
            settingsStore.store("WildCardSyncRequired", 0);
        
        onWildCardSynced.dispatch(status);
    }

    private void updateWildCardFailure(String error)
    {
        Debug.Log("UpdateTokenError: " + error);
        removeListeners();

        onWildCardSynced.dispatch(false);
    }

    private void updateWildCardStFailure(LitJson.JsonData jsonData)
    {
        Debug.Log("UpdateTokenStFailure: " + jsonData.ToString());
        removeListeners();

        onWildCardSynced.dispatch(false);
    }

    public virtual Boolean isSyncRequired
    {
        get
        {
            // Only a stored value of exactly 1 means a sync is needed.
            return settingsStore.retrieve("WildCardSyncRequired") == 1;
        }
    }
}

/*
 * Runs a friend search popup. show fades it in, enables the login input and search button at the
 * start of the fade, and hooks the button once the fade ends. A press sends the typed text to the
 * server with fresh success and failure signals and shows the wait indicator. A success fills a
 * child friends table and hides the popup's own controls, while a failure shows an error message.
 * hide and hideAndDestroy fade out and unhook the button: the first deactivates the object and
 * dispatches hideCompleted, the second destroys it without dispatching.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;
using CompilerGenerated;

[Serializable]
public class SearchFriendsPopup : MonoBehaviour
{
  private Signal1 success;
  private Signal1 failure;
  private tk2dUITextInput login;
  private FriendsTablePopup friendsTable;
  private CharacterModel maleCharacterModel;
  private CharacterModel femaleCharacterModel;
  public Signal0 hideCompleted;
  public tk2dUIItem searchButtonClicked;
  private FadeTransition transition;


  public SearchFriendsPopup() : base()
  {
    this.hideCompleted = new Signal0();
  }

  public static SearchFriendsPopup create()
  {
    return ((SearchFriendsPopup)(STUtils.createObject("Components/SearchFriends", typeof(SearchFriendsPopup))));
  }

  public virtual void SetPortraitModels(CharacterModel mCharacterModel, CharacterModel fCharacterModel)
  {
    this.maleCharacterModel = mCharacterModel;
    this.femaleCharacterModel = fCharacterModel;
    // The models are stored in static fields of FriendTileData, so they apply to every friend tile
    // created later.
    FriendTileData.male = this.maleCharacterModel;
    FriendTileData.female = this.femaleCharacterModel;
  }

  // Awake is called when the script instance is being loaded.
  public virtual void Awake()
  {
    this.prepare();
  }

  public virtual void prepare()
  {
    // Lookups use global names, so they can match objects anywhere in the scene, not only under
    // this popup.
    this.login = GameObject.Find("EmailInput").GetComponent<tk2dUITextInput>();
    this.searchButtonClicked = GameObject.Find("SearchButton").GetComponent<tk2dUIItem>();
    this.transition = (FadeTransition)(STUtils.AddComponentIfNotAdded(this.gameObject, typeof(FadeTransition)));
  }

  public virtual void show()
  {
    this.gameObject.SetActive(true);
    this.transition.begin.addOnce(new VoidCallable(this.showBegin));
    this.transition.complete.addOnce(new VoidCallable(this.showComplete));
    this.StartCoroutine_Auto(this.transition.transit(0, 1, 0.1f, false));
  }

  public virtual void showBegin()
  {
    this.setInternalControlActive(true);
  }

  public virtual void showComplete()
  {
    this.searchButtonClicked.OnClick += this.sendSearchRequest;
  }

  public virtual void sendSearchRequest()
  {
    // Detaches the callbacks from any earlier request's signals before creating new ones; each
    // callback calls this again, so a request is answered once.
    this.removeListeners();
    this.success = new Signal1(typeof(Hashtable));
    this.failure = new Signal1(typeof(string));
    this.success.add(new HashtableCallable(this.searchSuccessFriendsCallback));
    this.failure.add(new StringCallable(this.searchFailedFriendsCallback));
    // The failure signal is passed twice, so both error paths end in searchFailedFriendsCallback.
    Server.searchFriends(this.login.Text, this.success, this.failure, this.failure);
    App.Instance().showServerWaitIndicator();
  }

  private void searchSuccessFriendsCallback(Hashtable friends)
  {
    this.removeListeners();
    if (this.friendsTable == null)
    {
      this.friendsTable = FriendsTablePopup.create();
      this.friendsTable.gameObject.transform.parent = this.gameObject.transform;
    }
    // The table is reused across searches; its items are emptied or newly created, so a new result
    // replaces the old one.
    if (this.friendsTable.menuItems == null) this.friendsTable.menuItems = new System.Collections.Generic.List<FriendTileData>();
    else this.friendsTable.clearMenuItems();
    int counter = 0;
    IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(friends.Keys);
    for (; enumerator.MoveNext(); )
    {
      object key = enumerator.Current;
      // Values are cast with as, so a value that is not an STFriend gives a null friend.
      var friend = friends[key] as STFriend;
      UnityRuntimeServices.Update(enumerator, key);
      // Tiles are numbered from 1: three results get 1, 2 and 3, and the tile at index 2 has its
      // line hidden.
      this.friendsTable.menuItems.Add(new FriendTileData(friend, ++counter));
    }
    if (counter > 0) this.friendsTable.menuItems[counter - 1].hideLine = true;
    this.friendsTable.show();
    this.setInternalControlActive(false);
    App.Instance().hideServerWaitIndicator();
  }

  private void searchFailedFriendsCallback(string error)
  {
    App.Instance().hideServerWaitIndicator();
    this.removeListeners();
    App.Instance().messagePopup.show(StringsStore.Get("fetchFriendsError"));
  }

  private void removeListeners()
  {
    if (this.success != null)
    {
      this.success.remove(new HashtableCallable(this.searchSuccessFriendsCallback));
      this.success = null;
    }
    if (this.failure != null)
    {
      this.failure.remove(new StringCallable(this.searchFailedFriendsCallback));
      this.failure = null;
    }
  }

  public virtual void hide()
  {
    this.transition.begin.addOnce(new VoidCallable(this.hideBegin));
    this.transition.complete.addOnce(new VoidCallable(this.hideComplete));
    this.StartCoroutine_Auto(this.transition.transit(1, 0, 0.1f, false));
    // The friends table is hidden along with the popup only when it is active.
    if (this.friendsTable != null && this.friendsTable.gameObject.active) this.friendsTable.hide();
  }

  public virtual void hideAndDestroy()
  {
    this.transition.begin.addOnce(new VoidCallable(this.hideBegin));
    // Unlike hide, this path never deactivates the object or dispatches hideCompleted.
    this.transition.complete.addOnce(new VoidCallable(this.hideCompleteAndDestroy));
    this.StartCoroutine_Auto(this.transition.transit(1, 0, 0.1f, false));
  }

  public virtual void hideBegin()
  {
    this.searchButtonClicked.OnClick -= this.sendSearchRequest;
  }

  public virtual void hideComplete()
  {
    this.gameObject.SetActive(false);
    this.hideCompleted.dispatch();
  }

  public virtual void hideCompleteAndDestroy()
  {
    if (this.friendsTable != null && this.friendsTable.gameObject.active) this.friendsTable.hide();
    UnityEngine.Object.Destroy(this.gameObject);
  }

  private void setInternalControlActive(bool setActive)
  {
    this.login.gameObject.SetActive(setActive);
    this.searchButtonClicked.gameObject.SetActive(setActive);
  }

  public virtual void OnDestroy()
  {
    if (this.searchButtonClicked != null) this.searchButtonClicked = null;
    this.removeListeners();
    if (this.friendsTable != null)
    {
      this.friendsTable.clearMenuItems();
      this.friendsTable.menuItems = null;
    }
    // Drops every listener of hideCompleted, since the popup is gone.
    this.hideCompleted.removeAll();
  }
}

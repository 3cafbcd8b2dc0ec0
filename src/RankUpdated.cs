/*
 * Shows a rank result popup with title, rank, points and trophies, optionally with the player's
 * character model. create spawns the prefab, stores the values and attaches the button handler
 * through start. With a player config it loads the model asynchronously and fills the texts only
 * once the model arrives; otherwise it fills them at once.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using CompilerGenerated;

[Serializable]
public class RankUpdated : MonoBehaviour
{
  public tk2dUIItem newSeasonButton;
  public tk2dTextMesh titleText;
  public tk2dTextMesh rankText;
  public tk2dTextMesh pointsText;
  public tk2dTextMesh trophiesText;
  public Transform characterTransform;
  public Signal0 popupDismissed;
  private string title;
  private int rank;
  private int points;
  private int trophies;
  private App app;


  public RankUpdated() : base()
  {
    this.popupDismissed = new Signal0();
  }

  public static RankUpdated create(App app, string title, int rank, int points, int trophies, PlayerConfig playerConfig)
  {
    var popup = ((RankUpdated)(STUtils.createObject("Components/RankUpdated", typeof(RankUpdated))));
    if (!RuntimeServices.EqualityOperator(playerConfig, null))
    {
      // Subscribes to the shared modelCreated signal before the async load starts; characterLoaded
      // removes the subscription when the model arrives.
      CharacterModel.modelCreated.add(new CharacterModelCallable(popup.characterLoaded));
      CharacterModel.createAsync(playerConfig, CharacterModel.model4);
    }
    popup.title = title;
    popup.rank = rank;
    popup.points = points;
    popup.trophies = trophies;
    popup.app = app;
    if (RuntimeServices.EqualityOperator(playerConfig, null)) popup.setText();
    popup.start();
    return popup;
  }

  private void characterLoaded(CharacterModel character)
  {
    float scale = 1.0f;
    CharacterModel.modelCreated.remove(new CharacterModelCallable(this.characterLoaded));
    STUtils.AddChild(this.characterTransform, character);
    character.transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
    float xPos = -2.14f;
    var position = character.transform.localPosition;
    position.x = xPos;
    character.transform.localPosition = position;
    position = character.transform.localPosition;
    // The model is placed at fixed local offsets under characterTransform, with female models set
    // slightly higher.
    position.y = !character.female ? -19.47f : -18.22f;
    character.transform.localPosition = position;
    position = character.transform.localPosition;
    position.z = -10.75f;
    character.transform.localPosition = position;
    character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0.5f, 0f);
    this.setText();
  }

  public virtual void start()
  {
    this.newSeasonButton.OnClick += this.onNewSeasonButtonClicked;
  }

  public virtual void stop()
  {
    this.newSeasonButton.OnClick -= this.onNewSeasonButtonClicked;
  }

  private void onNewSeasonButtonClicked()
  {
    // Returns to the main menu and reports an achievement; the popup is not hidden or destroyed
    // here.
    this.app.popToView("MainMenu");
    this.app.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.furniture");
  }

  private void setText()
  {
    this.titleText.text = this.title;
    this.rankText.text = this.rank.ToString();
    this.pointsText.text = this.points.ToString();
    this.trophiesText.text = this.trophies.ToString();
  }
}

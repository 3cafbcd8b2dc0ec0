/*
 * A side-bar menu of buttons for the training screens. create instantiates the prefab, stores the
 * view data and calls start. start hooks every button and sets the speaker icon from the saved
 * sound setting. For a player who hasn't finished training, or in the PreMatch level, it hides
 * rankings and trophies and shows energy only in a non-exhibition pre-match. Rankings, trophies,
 * friends and settings push scenes directly. Energy, racquets, shoes and customize record the
 * choice, slide the menu out and open the matching panel in onSideBarClosed, which then destroys
 * this menu.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SideMenuTrainingOptions : MonoBehaviour
{
    /// <summary>
    /// Passed on to the panels and scenes this menu opens.
    /// </summary>
    public Hashtable viewData;

    public tk2dUIItem energyButton;
    public tk2dUIItem rankingsButton;
    public tk2dUIItem trophiesButton;
    public tk2dUIItem racquetButton;
    public tk2dUIItem shoeButton;
    public tk2dUIItem customizeButton;
    public tk2dUIItem friendsButton;
    public tk2dUIItem settingsButton;
    public tk2dUIItem soundButton;
    public tk2dSprite speakerIcon;

    private MenuSideBar menuSideBar;
    private bool isPreMatch;
    
    private App app;
    //temporary variable to maintain which option is selected
    private SideMenuOptions selectedOption;
    
    /// <summary>
    /// Unity does not call the lowercase start on its own, so create calls it after setting
    /// viewData.
    /// </summary>
    public static SideMenuTrainingOptions create(Hashtable viewData)
    {
        SideMenuTrainingOptions sideMenu = (SideMenuTrainingOptions)STUtils.createObject("Components/SideMenuTrainingOptions", typeof(SideMenuTrainingOptions));
        sideMenu.viewData = viewData;
        sideMenu.start();
        return sideMenu;
    }
    
    /// Garbage Collection
    public virtual void OnDestroy() { stop(); }

    public virtual void start()
    {
        app = App.Instance();
        menuSideBar = GameObject.FindObjectOfType<MenuSideBar>();
        // No back menu is offered while this menu is shown.
        menuSideBar.setBackMenu(SideBarBackMenu.None);
        energyButton.OnClick += onEnergyButtonPressed;
        rankingsButton.OnClick += onRankingsButtonPressed;
        trophiesButton.OnClick += onTrophiesButtonPressed;
        racquetButton.OnClick += onRacquetButtonPressed;
        shoeButton.OnClick += onShoeButtonPressed;
        customizeButton.OnClick += onCustomizeButtonPressed;
        friendsButton.OnClick += onFriendsButtonPressed;
        settingsButton.OnClick += onSettingsButtonPressed;
        soundButton.OnClick += onSoundButtonPressed;
        
        isPreMatch = Application.loadedLevelName.Equals("PreMatch");
        // A saved toggle of 1 means sound on.
        setSoundButtonSprite((app.storeManager.settingsStore.retrieve("soundToggle") == 1));
        
        if(!isUserCompletedTraining() || isPreMatch)
        {
            bool isExhibition = false;
            // It could be pre match is launched from lobby too. Hide energy, rank in that case.
            var viewData = app.getCurrentViewData() as Hashtable;            
            if(viewData != null)
            {
                var matchConfig = viewData["matchConfig"] as MatchConfig;
                // Daily and exhibition modes both count as exhibition; a missing matchConfig
                // leaves it false.
                if(matchConfig != null) isExhibition = matchConfig.gameMode == "exhibition" || matchConfig.gameMode == "daily";
            }
            
            rankingsButton.gameObject.SetActive(false);
            trophiesButton.gameObject.SetActive(false);
            // Energy stays visible only in a pre-match that is not an exhibition.
            energyButton.gameObject.SetActive(isPreMatch && !isExhibition);

            if(isPreMatch && !isExhibition)
                swapButtonPositionsForPreMatch();
        }
    }
    
    public virtual void stop()
    {
        energyButton.OnClick -= onEnergyButtonPressed;
        rankingsButton.OnClick -= onRankingsButtonPressed;
        trophiesButton.OnClick -= onTrophiesButtonPressed;
        racquetButton.OnClick -= onRacquetButtonPressed;
        shoeButton.OnClick -= onShoeButtonPressed;
        customizeButton.OnClick -= onCustomizeButtonPressed;
        friendsButton.OnClick -= onFriendsButtonPressed;
        settingsButton.OnClick -= onSettingsButtonPressed;
        soundButton.OnClick -= onSoundButtonPressed;
    }

    /// <summary>
    /// Moves buttons one slot along: customize takes friends' place, shoe takes customize's,
    /// racquet takes shoe's and energy takes racquet's, and then friends is hidden.
    /// </summary>
    private void swapButtonPositionsForPreMatch()
    {
        Vector3 friendsPos = friendsButton.gameObject.transform.localPosition;
        Vector3 customizePos = customizeButton.gameObject.transform.localPosition;
        Vector3 racquetPos = racquetButton.gameObject.transform.localPosition;
        Vector3 shoePos = shoeButton.gameObject.transform.localPosition;
                
        customizeButton.gameObject.transform.localPosition = friendsPos;
        shoeButton.gameObject.transform.localPosition = customizePos;
        racquetButton.gameObject.transform.localPosition = shoePos;
        energyButton.gameObject.transform.localPosition = racquetPos;
        
        friendsButton.gameObject.SetActive(false);
    }
    
    private void onEnergyButtonPressed()
    {
        selectedOption = SideMenuOptions.Energy;
        animateToLeft();
    }
    
    private void onRankingsButtonPressed()
    {
        app.pushView("RankingScene");
    }

    private void onTrophiesButtonPressed()
    {
        app.pushView("TrophyCabinet");
    }

    /// <summary>
    /// Slides the menu to local x 39; on completion iTween calls onSideBarClosed by name, which
    /// opens the panel chosen in selectedOption.
    /// </summary>
    private void animateToLeft()
    {
        //this line of code may need to be dynamic eventually to adjust for play on different screen sizes
        Hashtable parameters = new Hashtable()
        {
            { "x", 39 },
            { "time", MenuSideBar.animationDuration },
            { "delay", MenuSideBar.animationDelay },
            { "islocal", true },
            { "oncompletetarget", gameObject },
            { "oncomplete", "onSideBarClosed" },
            { "easetype", "linear" },
            { "looptype", "none" }
        };
        iTween.MoveTo(gameObject, parameters);
    }
    
    /// <summary>
    /// Moves back to local x 11.95 with the same timing as the outgoing slide, with no callback.
    /// </summary>
    public virtual void slideIn()
    {
        //this line of code may need to be dynamic eventually to adjust for play on different screen sizes
        Hashtable parameters = new Hashtable()
        {
            { "x", 11.95f },
            { "time", MenuSideBar.animationDuration },
            { "delay", MenuSideBar.animationDelay },
            { "islocal", true },
            { "easetype", "linear" },
            { "looptype", "none" }
        };
        iTween.MoveTo(gameObject, parameters);
    }
    
    /// <summary>
    /// Opens the panel for selectedOption through the side bar, passing this menu and viewData; any
    /// other option opens nothing. The menu destroys itself in every case.
    /// </summary>
    private void onSideBarClosed()
    {
        if(selectedOption == SideMenuOptions.Energy)
        {
            var energyPanel = (EnergyPanel)STUtils.createObject("Components/EnergyPanel", typeof(EnergyPanel));
            menuSideBar.pushSideView(energyPanel, this, viewData);          
        }
        else if(selectedOption == SideMenuOptions.Racquets)
        {
            var racquetPanel = (RacquetPanel)STUtils.createObject("Components/RacquetPanel", typeof(RacquetPanel));
            menuSideBar.pushSideView(racquetPanel, this, viewData);
        }
        else if(selectedOption == SideMenuOptions.Shoes)
        {
            var shoePanel = (ShoePanel)STUtils.createObject("Components/ShoePanel", typeof(ShoePanel));
            menuSideBar.pushSideView(shoePanel, this, viewData);
            // Puts the shoe panel at local z 0 after it is pushed.
            Vector3 position = shoePanel.gameObject.transform.localPosition;
            position.z = 0;
            shoePanel.gameObject.transform.localPosition = position;
        }
        else if(selectedOption == SideMenuOptions.Customize)
        {
            var changeAppearancePanel = (ChangeAppearancePanel)STUtils.createObject("Components/ChangeAppearancePanel", typeof(ChangeAppearancePanel));
            menuSideBar.pushSideView(changeAppearancePanel, this, viewData);
        }
        
        //should be called after onSideBarClosed animation has been set
        Destroy(gameObject);
    }
    
    private void onRacquetButtonPressed()
    {
        selectedOption = SideMenuOptions.Racquets;
        animateToLeft();
    }
    
    private void onShoeButtonPressed()
    {
        selectedOption = SideMenuOptions.Shoes;
        animateToLeft();
    }
    
    private void onCustomizeButtonPressed()
    {
        selectedOption = SideMenuOptions.Customize;
        animateToLeft();
    }

    private void onFriendsButtonPressed()
    {
        app.pushView("FriendsScene", viewData);
    }

    private void onSettingsButtonPressed()
    {
        app.pushView("SettingsMenu", viewData);
    }

    private void onSoundButtonPressed()
    {
        // The toggle follows the live playback state, not the saved setting. If music is playing,
        // it stores 0, shows the off icon and fades out; otherwise it stores 1, shows the on icon
        // and starts the track.
        var audioManager = AudioManager.Instance();
        bool isPlaying = audioManager.isPlaying();
        app.storeManager.settingsStore.store("soundToggle", (isPlaying ? 0 : 1));
        setSoundButtonSprite(!isPlaying);
        
        if(audioManager.isPlaying())
            audioManager.stopWithFadeOut();
        else
            audioManager.playSound("sticktennisfinalmix");
    }
    
    private void setSoundButtonSprite(bool isTurnedOn)
    {
        speakerIcon.SetSprite(!isTurnedOn ? "speaker_off" : "speaker_on");
    }
    
    public virtual bool isUserCompletedTraining()
    {
        // Training counts as done once the current training level is non-zero.
        var level = (int)App.Instance().storeManager.progressStore.getCurrentTrainingLevel();
        return !(level == 0);
    }
}

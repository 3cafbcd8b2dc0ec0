/*
 * Language picker in which a pointer marks the selected row beside six buttons. prepare copies the
 * app's language index into both current and selected, then places the pointer without animation.
 * Each button changes only the selected index and slides the pointer. The choice is applied on
 * back, only if it differs from the starting one, and then the view is popped.
 */
using System;
using UnityEngine;

[Serializable]
public class SelectLanguageController : ViewContainer
{
	public tk2dUIItem english;
	public tk2dUIItem french;
	public tk2dUIItem german;
	public tk2dUIItem spanish;
	public tk2dUIItem italian;
	public tk2dUIItem portuguese;
	
	public UnityEngine.GameObject pointer;
	
	/// <summary>
	/// Language in use when the view opened; compared against the selection on back.
	/// </summary>
	private int currentLanguageIndex;
	/// <summary>
	/// Language the pointer marks; cast to App.SupportedLanguage when applied.
	/// </summary>
	private int selectedLanguageIndex;
	
	public override void prepare()
	{
		base.prepare();
		
		// Both start equal, so backing out with no change skips updateAppLanguage.
		selectedLanguageIndex = currentLanguageIndex = app.appLanguageIndex;
		
		updatePointerPosition(false);
	}
	
	public override void start()
	{
		base.start();
		
		english.OnClick += onEnglishSelected;
		french.OnClick += onFrenchSelected;
		german.OnClick += onGermanSelected;
		spanish.OnClick += onSpanishSelected;
		italian.OnClick += onItalianSelected;
		portuguese.OnClick += onPortugueseSelected;
	}
	
	public override void stop()
	{
		english.OnClick -= onEnglishSelected;
		french.OnClick -= onFrenchSelected;
		german.OnClick -= onGermanSelected;
		spanish.OnClick -= onSpanishSelected;
		italian.OnClick -= onItalianSelected;
		portuguese.OnClick -= onPortugueseSelected;
		
		base.stop();
	}
	
	public override void handleBackButton()
	{
		// E.g. opened on French, then German tapped and French tapped again: the indices are
		// equal, so nothing is applied.
		if(selectedLanguageIndex != currentLanguageIndex)
			app.updateAppLanguage((App.SupportedLanguage)selectedLanguageIndex);
		
		app.popView();
	}
	
	private void updatePointerPosition(bool shouldAnimate)
	{
		var destination = pointer.transform.localPosition;
		
		// Only y changes, so the pointer keeps its x and z; any unlisted index falls back to the
		// English row.
		switch(selectedLanguageIndex)
		{
		case (int)App.SupportedLanguage.English:
			destination.y = english.transform.localPosition.y;
			break;
		case (int)App.SupportedLanguage.French:
			destination.y = french.transform.localPosition.y;
			break;
		case (int)App.SupportedLanguage.Spanish:
			destination.y = spanish.transform.localPosition.y;
			break;
		case (int)App.SupportedLanguage.Portuguese:
			destination.y = portuguese.transform.localPosition.y;
			break;
		case (int)App.SupportedLanguage.German:
			destination.y = german.transform.localPosition.y;
			break;
		case (int)App.SupportedLanguage.Italian:
			destination.y = italian.transform.localPosition.y;
			break;
		default:
			destination.y = english.transform.localPosition.y;
			break;
		}
		
		if(shouldAnimate)
		{
			// Local-space linear move to the row's y over 0.15 seconds, with no delay or loop.
			iTween.MoveTo(pointer,
			              iTween.Hash("y",destination.y,
			                          "time",.15f,
			                          "delay",0,
			                          "islocal",true,
			                          "easetype","linear",
			                          "looptype","none"));			
		}
		else
			pointer.transform.localPosition = destination;
	}
	
	private void onEnglishSelected()
	{
		// Tapping the already selected language does nothing, so no tween starts.
		if(selectedLanguageIndex == (int)App.SupportedLanguage.English)
			return;
		
		selectedLanguageIndex = (int)App.SupportedLanguage.English;
		
		updatePointerPosition(true);
	}
	
	private void onFrenchSelected()
	{
		if(selectedLanguageIndex == (int)App.SupportedLanguage.French)
			return;
		
		selectedLanguageIndex = (int)App.SupportedLanguage.French;
		
		updatePointerPosition(true);
	}
	
	private void onGermanSelected()
	{
		if(selectedLanguageIndex == (int)App.SupportedLanguage.German)
			return;
		
		selectedLanguageIndex = (int)App.SupportedLanguage.German;
		
		updatePointerPosition(true);
	}
	
	private void onSpanishSelected()
	{
		if(selectedLanguageIndex == (int)App.SupportedLanguage.Spanish)
			return;
		
		selectedLanguageIndex = (int)App.SupportedLanguage.Spanish;
		
		updatePointerPosition(true);
	}
	
	private void onItalianSelected()
	{
		if(selectedLanguageIndex == (int)App.SupportedLanguage.Italian)
			return;
		
		selectedLanguageIndex = (int)App.SupportedLanguage.Italian;
		
		updatePointerPosition(true);
	}
	
	private void onPortugueseSelected()
	{
		if(selectedLanguageIndex == (int)App.SupportedLanguage.Portuguese)
			return;
		
		selectedLanguageIndex = (int)App.SupportedLanguage.Portuguese;
		
		updatePointerPosition(true);
	}
}

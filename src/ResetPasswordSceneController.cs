/*
 * Requests a password reset for the entered e-mail or username. A click unhooks the button, builds
 * fresh success and two failure signals, and hands them to Server.resetPassword. Both failures
 * become emailSent(false). emailSent shows a confirmation popup once, with an error text when not
 * sent; its OK button pops the view. The listeners are then dropped, and dispose drops them too.
 */
using System;
using UnityEngine;

[Serializable]
public class ResetPasswordSceneController : ViewContainer
{
	public tk2dUITextInput username;
	public tk2dUIItem resetPassword;
	
	public ResetPasswordConfirmation confirmatonMessage;

	public Signal1 success;
	public Signal1 failure;
	public Signal1 stFailure;

	public override void prepare()
	{
		base.prepare();
		
		username = GameObject.Find("EmailInput").GetComponent<tk2dUITextInput>();
		resetPassword = GameObject.Find("ResetPasswordButton").GetComponent<tk2dUIItem>();
		
		username.emptyDisplayText = StringsStore.Get("emailOrUsername");
		// Copies the localized placeholder into the label so it shows before any typing.
		username.emptyDisplayLabel.text = username.emptyDisplayText;
	}
	
	public override void start()
	{
		base.start ();
		resetPassword.OnClick += resetPasswordClicked;
	}
	
	public override void stop()
	{
		resetPassword.OnClick -= resetPasswordClicked;
		base.stop();
	}
	
	public override void handleBackButton()
	{
		app.replaceView("Gartenologin");
	}
	
	public virtual void resetPasswordClicked()
	{
		// Unhooking stops repeated taps from sending several requests; the button is not rehooked
		// afterwards.
		stop();
		
		// New signals per request, so the handlers attached below belong only to this call.
		success = new Signal1(typeof(bool));
		failure = new Signal1(typeof(string));
		stFailure = new Signal1(typeof(string));
		
		success.add(emailSent);
		failure.add(emailSentError);
		// Both failure kinds route to the same handler.
		stFailure.add(emailSentError);
		
		
		Server.resetPassword(username.Text, success, failure, stFailure);
	}
	
	private void removeListeners()
	{
		if(success != null)
			success.remove(emailSent);
		
		if(failure != null)
			failure.remove(emailSentError);
		
		if(stFailure != null)
			stFailure.remove(emailSentError);
	}

	public virtual void backToGarteNoSignIn()
	{
		app.popView();
	}
	
	public virtual void emailSent(bool sent)
	{
		//show popup
		if(confirmatonMessage == null)
		{
			confirmatonMessage = ResetPasswordConfirmation.create();
			if(!sent)
				confirmatonMessage.message.Text = StringsStore.Get("tryAgainError");	
			FadeTransition fadeAnimation = (FadeTransition)confirmatonMessage.gameObject.AddComponent(typeof(FadeTransition));
			StartCoroutine(fadeAnimation.transit(0,1,.15f,false));
			confirmatonMessage.okButton.OnClick += backToGarteNoSignIn;
			// Keeps x and y and sets z to -5.
			confirmatonMessage.transform.localPosition = new Vector3(confirmatonMessage.transform.localPosition.x, confirmatonMessage.transform.localPosition.y, -5);
		}
		removeListeners();
	}

	public virtual void emailSentError(string error)
	{
		emailSent(false);
	}
	
	public override void dispose()
	{
		base.dispose();
		// Listeners are removed while the signals are still set, before the fields are nulled.
		removeListeners();
		
		if(success != null)
			success = null;
		
		if(failure != null)
			failure = null;
		
		if(stFailure != null)
			stFailure = null;

	}
}

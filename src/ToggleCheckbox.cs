/*
 * A checkbox built from two sprites that are always shown opposite each other. A click flips the
 * state, fades the sprites over 0.2 seconds, sends functionName with the new value to
 * eventReceiver and plays checkAnimation. Before Start, Set only snaps the sprites and rewrites
 * startsChecked. Start then forces a real change to startsChecked, so listeners are told the
 * initial state once.
 */
using UnityEngine;

public class ToggleCheckbox : MonoBehaviour {

	private bool mStarted = false;
	/// <summary>
	/// The toggle that is sending the message, set just before SendMessage so receivers can tell
	/// which toggle fired.
	/// </summary>
	public static ToggleCheckbox current;

	public UISprite checkSprite;
	public UISprite uncheckSprite;
	public GameObject eventReceiver;
	public string functionName = "SM_OnActivate";
	public Animation checkAnimation;
	public bool startsChecked = true;
	private bool mChecked = true;

	public bool isChecked
	{
		get 
		{
			return mChecked;
		}
		set
		{
			Set(value);
		}
	}

	void Awake ()
	{
		if (checkSprite != null)
			checkSprite.alpha = (startsChecked ? 1f : 0f);
		if (uncheckSprite != null)
			uncheckSprite.alpha = (!startsChecked ? 1f : 0f);
	}

	/// <summary>
	/// Set default values.
	/// </summary>
	void Start ()
	{
		if (eventReceiver == null)
			eventReceiver = gameObject;

		// Inverting mChecked first makes the following Set see a change, so the tween, the
		// notification and the animation all run for the initial state.
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}
	
	void OnClick ()
	{
		if(enabled)
		{
			isChecked = !isChecked;
		}
	}

	/// <summary>
	/// Set the checkmark state, optionally notifying the eventReceiver of the change.
	/// </summary>

	void Set (bool state)
	{
		// First set the check value
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null)
                checkSprite.alpha = state ? 1f : 0f;
			if (uncheckSprite != null)
                uncheckSprite.alpha = !state? 1f : 0f;
		}
		else if (mChecked != state)
		{
			mChecked = state;
			if (checkSprite != null)
			{
				// Only the alpha of the current colour is changed, so the tween keeps the sprite's
				// RGB.
				Color color=checkSprite.color;
				color.a = mChecked ? 1f : 0f;
				TweenColor.Begin(checkSprite.gameObject, 0.2f, color);
			}
			if (uncheckSprite != null)
			{
				Color color = uncheckSprite.color;
				color.a = !mChecked ? 1f : 0f;
                TweenColor.Begin(uncheckSprite.gameObject, 0.2f, color);
			}

			// Notify the listeners
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				current = this;
				eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
			}

			if (checkAnimation != null)
			{
				// The animation plays forward when the box becomes checked and in reverse when it
				// becomes unchecked.
				ActiveAnimation.Play(checkAnimation, state ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse);
			}
		}
	}        
}

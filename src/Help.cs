/*
 * Shows a paged help overlay on this object's sprite renderer and pauses the game while it is
 * open. StartHelp freezes time and audio, shows page one and its buttons. Update polls the touch
 * buttons only while open. Done calls HideHelp, which restores time, audio and the blank sprite.
 * Start caches the renderer, so it must run before StartHelp.
 */
using UnityEngine;

public class Help : MonoBehaviour {
	public Sprite SpriteHelpBlank;
	public Sprite SpriteHelp1;
	public Sprite SpriteHelp2;
	public Sprite SpriteHelp3;
	public Sprite SpriteHelp4;
	public Sprite SpriteHelp5;
	public Sprite SpriteHelp6;
	public Sprite SpriteHelp7;
	public Sprite SpriteHelp8;
	public Sprite SpriteHelp9;
	public Sprite SpriteHelp10;

	/// <summary>
	/// Only pages 1 to 10 map to sprites; higher frame numbers leave the sprite unchanged.
	/// </summary>
	public int TotalFrames;
	private int iCurrentFrame=1;
	SpriteRenderer SR;
	public GameObject ButtonNext;
	public GameObject ButtonDone;
	private bool IsOpen=false;

	// Use this for initialization
	void Start () {
		SR = transform.GetComponent<SpriteRenderer>();
		ButtonNext.SetActive(false);
		ButtonDone.SetActive(false);
	}

	public void HideHelp()
	{
		IsOpen=false;
		iCurrentFrame=1;
		SR.sprite= SpriteHelpBlank;
		ButtonNext.SetActive(false);
		ButtonDone.SetActive(false);
		// Undoes StartHelp's pause. Update still runs at timeScale 0, so input keeps working.
		Time.timeScale = 1f;
		AudioListener.pause = false;
	}
	public void StartHelp()
	{
		IsOpen=true;
		Time.timeScale = 0f;
		AudioListener.pause = true;
		// With a single page, the Next button stays hidden.
		if (TotalFrames>1)
		{
			ButtonNext.SetActive(true);
		}
		ButtonDone.SetActive(true);
		iCurrentFrame=1;
		SR.sprite= SpriteHelp1;
		
	}

	// Update is called once per frame
	void Update () {
		if (IsOpen)
		{
			if (TouchControlsKit.InputManager.GetButtonDown("ButtonDone"))
			{
				HideHelp();
			}

			if (TouchControlsKit.InputManager.GetButtonDown("ButtonNext"))
			{
				iCurrentFrame++;
				// With TotalFrames 3, pressing Next on page 3 gives 4, which wraps back to page 1.
				if (iCurrentFrame > TotalFrames)
				{
					iCurrentFrame = 1;
				}
				switch(iCurrentFrame)
				{
					case 1:
					SR.sprite= SpriteHelp1;
					break;
					case 2:
					SR.sprite= SpriteHelp2;
					break;
					case 3:
					SR.sprite= SpriteHelp3;
					break;
					case 4:
					SR.sprite= SpriteHelp4;
					break;
					case 5:
					SR.sprite= SpriteHelp5;
					break;
					case 6:
					SR.sprite= SpriteHelp6;
					break;
					case 7:
					SR.sprite= SpriteHelp7;
					break;
					case 8:
					SR.sprite= SpriteHelp8;
					break;
					case 9:
					SR.sprite= SpriteHelp9;
					break;
					case 10:
					SR.sprite= SpriteHelp10;
					break;
					default:
					break;
				}
			}
		}
	}
}

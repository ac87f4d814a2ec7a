/*
 * Slowly scrolls the scroll list on the same object toward its end. Scrolling starts three seconds
 * after each enable and stops for good once the user presses, drags or releases on the list.
 */
using UnityEngine;

public class AutoScroll : MonoBehaviour {

	private UIScrollList scrollList;
	private bool scrolling;
	
	void Start () 
	{
		scrollList = (UIScrollList) gameObject.GetComponent(typeof(UIScrollList));
		scrollList.AddInputDelegate(ScrollInputDelegate);
	}
	
	void OnEnable()
	{
		scrolling = false;
		CancelInvoke("StartScroll");
		Invoke("StartScroll", 3f);
	}
	
	void StartScroll()
	{
		scrolling = true;
	}
	 
	void Update () 
	{
		if (scrolling && scrollList.ScrollPosition < 1f)
		{
			// At 0.01 per second, scrolling from 0 to 1 takes about 100 seconds.
			scrollList.ScrollPosition += (Time.deltaTime * 0.01f);
		}
		
	}
	
	private void ScrollInputDelegate(ref POINTER_INFO ptr)
	{		
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			case POINTER_INFO.INPUT_EVENT.DRAG:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				// Cancelling the pending start as well keeps a touch in the first three seconds
				// from being undone when the timer fires.
				CancelInvoke("StartScroll");
				scrolling = false;
				break;
		}
	}	 
}

// Stand-in for the EZ GUI menu toolkit: a small working replacement written from how src/ calls it.
// UIManager: passes pointer input to the listeners and to the controls. Nothing is hit-tested:
// the host says which control is pressed (Press, Release, Drag, Tap).
using UnityEngine;

public class UIManager : MonoBehaviour
{
	private PointerInfoDelegate listeners;

	/// <summary>
	/// The active UIManager of the scene.
	/// </summary>
	public static UIManager instance
	{
		get { return (UIManager) FindObjectOfType(typeof(UIManager)); }
	}

	public void AddMouseTouchPtrListener(PointerInfoDelegate del)
	{
		listeners += del;
	}

	public void Press(IUIObject control)
	{
		Send(control, POINTER_INFO.INPUT_EVENT.PRESS);
	}

	public void Release(IUIObject control)
	{
		Send(control, POINTER_INFO.INPUT_EVENT.RELEASE);
	}

	public void Drag(IUIObject control)
	{
		Send(control, POINTER_INFO.INPUT_EVENT.DRAG);
	}

	/// <summary>
	/// Press then release: an enabled button is clicked.
	/// </summary>
	public void Tap(IUIObject control)
	{
		Press(control);
		Release(control);
	}

	// The listeners always hear of it; the control only while it is enabled.
	private void Send(IUIObject control, POINTER_INFO.INPUT_EVENT evt)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		ptr.targetObj = control;
		Camera cam = Camera.main;
		if (cam && control != null)
			ptr.origPos = cam.WorldToScreenPoint(control.gameObject.transform.position);
		if (listeners != null)
			listeners(ptr);
		if (control != null && control.controlIsEnabled)
			control.OnInput(ref ptr);
	}

	// A finger put down is a press on no control.
	void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase != TouchPhase.Began || listeners == null)
				continue;
			POINTER_INFO ptr = new POINTER_INFO();
			ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
			ptr.origPos = new Vector3(touch.position.x, touch.position.y, 0f);
			listeners(ptr);
		}
	}
}

// Stand-in for the EZ GUI menu toolkit: a small working replacement written from how src/ calls it.
// Controls: pointer info, IUIObject, UIButton, UISlider, UIListItem, UIScrollList.
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, DRAG, RELEASE_OFF }

	public INPUT_EVENT evt;
	public Vector3 origPos;
	public IUIObject targetObj;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void PointerInfoDelegate(POINTER_INFO ptr);

public interface IUIObject
{
	void AddInputDelegate(EZInputDelegate del);
	void OnInput(ref POINTER_INFO ptr);
	GameObject gameObject { get; }
	bool controlIsEnabled { get; set; }
}

/// <summary>
/// Calls a control's method by name on its script, at once (time may be paused).
/// </summary>
static class EZMethodCaller
{
	public static void Call(MonoBehaviour script, string method)
	{
		if (script == null || string.IsNullOrEmpty(method))
			return;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (System.Type t = script.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(method, flags, null, System.Type.EmptyTypes, null);
			if (m != null)
			{
				m.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
				return;
			}
		}
		Debug.LogWarning("EZ GUI: " + script.GetType().Name + " has no method " + method);
	}
}

/// <summary>
/// What the controls share: they can be switched off, and pass input to their delegates.
/// </summary>
public class UIControl : SpriteRoot, IUIObject
{
	public bool controlEnabled = true;

	private EZInputDelegate inputDelegate;

	public bool controlIsEnabled
	{
		get { return controlEnabled; }
		set { controlEnabled = value; }
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		inputDelegate += del;
	}

	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (inputDelegate != null)
			inputDelegate(ref ptr);
	}
}

public class UIButton : UIControl
{
	public string text = "";
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	/// <summary>
	/// Passes the input to the delegates; a release while enabled is a click.
	/// </summary>
	public override void OnInput(ref POINTER_INFO ptr)
	{
		base.OnInput(ref ptr);
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE && controlEnabled)
			EZMethodCaller.Call(scriptWithMethodToInvoke, methodToInvoke);
	}
}

public class UISlider : UIControl
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	private float sliderValue;

	/// <summary>
	/// Kept in 0..1; a change calls the slider's method.
	/// </summary>
	public float Value
	{
		get { return sliderValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == sliderValue)
				return;
			sliderValue = v;
			EZMethodCaller.Call(scriptWithMethodToInvoke, methodToInvoke);
		}
	}
}

public class UIListItem : SpriteRoot
{
}

public class UIScrollList : UIControl
{
	public enum ORIENTATION { HORIZONTAL, VERTICAL }

	public GameObject[] sceneItems = new GameObject[0];
	public Vector2 viewableArea;
	public float itemSpacing;
	public ORIENTATION orientation = ORIENTATION.HORIZONTAL;
	private List<GameObject> items;
	private float scrollPosition;

	void Start()
	{
		CollectSceneItems();
	}

	// The scene items become the list's items the first time the list is used (at the latest at
	// its Start), so a script's Start may insert items before or after the list's own Start.
	private void CollectSceneItems()
	{
		if (items != null)
			return;
		items = new List<GameObject>();
		if (sceneItems == null)
			return;
		foreach (GameObject item in sceneItems)
		{
			if (item)
			{
				item.transform.parent = transform;
				items.Add(item);
			}
		}
	}

	public void InsertItem(UIListItem item, int position)
	{
		CollectSceneItems();
		item.transform.parent = transform;
		items.Insert(Mathf.Clamp(position, 0, items.Count), item.gameObject);
	}

	public int Count
	{
		get
		{
			CollectSceneItems();
			return items.Count;
		}
	}

	public float ScrollPosition
	{
		get { return scrollPosition; }
		set { scrollPosition = Mathf.Clamp01(value); }
	}
}

// Stand-in for the EZ GUI menu toolkit: a small working replacement written from how src/ calls it.
// Panels: UIPanel, and UIPanelManager which shows one of its child panels at a time.
using UnityEngine;
using System.Collections.Generic;

public class UIPanel : MonoBehaviour
{
}

public class UIPanelManager : MonoBehaviour
{
	public enum MENU_DIRECTION { Auto, Forwards, Backwards }

	// Length of a panel change, in unscaled seconds.
	public float transitionDuration = 0.3f;

	private List<UIPanel> panels;
	private UIPanel currentPanel;
	private float transitionEnd = -1f;

	public UIPanel CurrentPanel
	{
		get { return currentPanel; }
	}

	// The way the last panel came in.
	public MENU_DIRECTION direction { get; private set; }

	void Awake()
	{
		CollectPanels();
	}

	void Start()
	{
		foreach (UIPanel p in CollectPanels())
			if (p && p != currentPanel)
				p.gameObject.active = false;
	}

	// The panels on the direct children, found once (at Awake, or at first use if that comes first).
	private List<UIPanel> CollectPanels()
	{
		if (panels == null)
		{
			panels = new List<UIPanel>();
			foreach (Transform child in transform)
			{
				UIPanel p = (UIPanel) child.GetComponent(typeof(UIPanel));
				if (p)
					panels.Add(p);
			}
		}
		return panels;
	}

	public void BringIn(string panelName)
	{
		BringIn(panelName, MENU_DIRECTION.Auto);
	}

	/// <summary>
	/// Hides the current panel and shows the named one; an unknown or empty name does nothing.
	/// </summary>
	public void BringIn(string panelName, MENU_DIRECTION direction)
	{
		if (string.IsNullOrEmpty(panelName))
			return;
		UIPanel panel = null;
		foreach (UIPanel p in CollectPanels())
			if (p && p.name == panelName)
				panel = p;
		if (panel == null)
			return;
		if (currentPanel && currentPanel != panel)
			currentPanel.gameObject.active = false;
		if (!panel.gameObject.active)
			panel.gameObject.active = true;
		currentPanel = panel;
		this.direction = direction;
		StartTransition();
	}

	public void Dismiss()
	{
		if (!currentPanel)
			return;
		currentPanel.gameObject.active = false;
		currentPanel = null;
		StartTransition();
	}

	public void DismissImmediate()
	{
		if (currentPanel)
			currentPanel.gameObject.active = false;
		currentPanel = null;
		transitionEnd = -1f;
	}

	public bool IsInTransition()
	{
		return Time.realtimeSinceStartup < transitionEnd;
	}

	private void StartTransition()
	{
		transitionEnd = Time.realtimeSinceStartup + transitionDuration;
	}
}

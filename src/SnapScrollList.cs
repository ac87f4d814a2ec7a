/*
 * Makes a UIScrollList snap to whole items. It pads both ends with empty items so the first and
 * last real items can sit centred, and it tracks scroll speed each frame. On release it picks the
 * nearest item, moved one step by a flick, and eases the list there. Indices are treated as
 * chapter numbers: an unlocked one becomes the current chapter, and OnEnable jumps to the current
 * chapter.
 */
using UnityEngine;

[RequireComponent(typeof(UIScrollList))]
public class SnapScrollList : MonoBehaviour {

	UIScrollList scrollList;
	
	public float itemSize = 2f;
	
	bool snappingToScrollPosition;
	float scrollPositionToSnapTo;
	float scrollPos;
	
	float deltaScrollPos;
	
	int dragStartIndex;
	
	// Use this for initialization
	void Start () {
	
		scrollList = (UIScrollList)GetComponent(typeof(UIScrollList));
		scrollList.AddInputDelegate(ScrollInputDelegate);
		// The viewable area is the whole orthographic screen. Its width is twice orthographicSize
		// times the aspect ratio.
		scrollList.viewableArea = new Vector2(2f*Camera.main.orthographicSize*Screen.width/Screen.height, Camera.main.orthographicSize*2f);
		
		GameObject firstPad = new GameObject("StartPad");
		UIListItem startPad = (UIListItem)firstPad.AddComponent(typeof(UIListItem));
		
		GameObject lastPad = new GameObject("EndPad");
		UIListItem endPad = (UIListItem)lastPad.AddComponent(typeof(UIListItem));

		
		// Registering on every item lets presses and drags on the items reach the same handler as
		// the list itself.
		foreach(GameObject item in scrollList.sceneItems){
			if(item)
			{
				IUIObject uiObject = (IUIObject)item.GetComponent(typeof(IUIObject));
				uiObject.AddInputDelegate(ScrollInputDelegate);
				
			}
		}
		
		float pxItemSize;
		
		if(scrollList.orientation == UIScrollList.ORIENTATION.HORIZONTAL){
			
			// Each pad is half the view, less half an item and two spacings, so the first or last
			// item can rest in the middle of the view.
			pxItemSize = scrollList.viewableArea.x*0.5f - itemSize*0.5f - scrollList.itemSpacing*2f;
			startPad.width = pxItemSize;
			endPad.width = pxItemSize;
		}
		else{
			pxItemSize = scrollList.viewableArea.y*0.5f - itemSize*0.5f - scrollList.itemSpacing*2f;
			startPad.height = pxItemSize;
			endPad.height = pxItemSize;
		}
		
		startPad.persistent = true;
		endPad.persistent = true;
		
		scrollList.InsertItem(startPad, 0);
		// With one pad at each end, Count is the number of real items plus two.
		scrollList.InsertItem(endPad, scrollList.Count);
	}
	
	void OnEnable(){
		if(scrollList != null){
			// scrollList is null until Start runs, so the first enable skips this jump.
			GoToIndex(GameProgressManager.GetInstance().GetCurrentChapter());
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Easing runs only while the position is strictly between 0 and 1. At either end the
		// speed-tracking branch runs instead.
		if (snappingToScrollPosition && scrollList.ScrollPosition > 0f && scrollList.ScrollPosition < 1f)
		{
			scrollList.ScrollPosition = Mathf.Lerp (scrollList.ScrollPosition, scrollPositionToSnapTo, Time.fixedDeltaTime*4f);
		}
		else
		{
			// deltaScrollPos is a smoothed per-frame change in scroll position. EndGesture uses it
			// as the fling speed.
			deltaScrollPos = Mathf.Lerp (deltaScrollPos, scrollList.ScrollPosition-scrollPos, Time.fixedDeltaTime*10f);
			scrollPos = scrollList.ScrollPosition;
		}
	}
	
	void ScrollInputDelegate (ref POINTER_INFO ptr)
	{
		
		switch(ptr.evt){
		
		case POINTER_INFO.INPUT_EVENT.PRESS:
			// Recording the index at press lets EndGesture tell a flick from a real drag.
			dragStartIndex = ScrollPositionToIndex(scrollList.ScrollPosition);
			break;
		
		case POINTER_INFO.INPUT_EVENT.MOVE:
			
			break;
			
		case POINTER_INFO.INPUT_EVENT.DRAG:
			deltaScrollPos = 0f;
			scrollPos = scrollList.ScrollPosition; //reset last scroll position so the gesture start doesn't accidentally fling the panel
			// Dragging cancels any snap in progress, so the finger has full control.
			snappingToScrollPosition = false;
			break;
			
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			EndGesture();
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			EndGesture();
			break;
      
		default:
			break;
		} 
	}
	
	void EndGesture(){
			int draggedToIndex = ScrollPositionToIndex(scrollList.ScrollPosition);
			
			//if the scroll position is almost exactly where it is at the start of the drag, use the fling force
			//amount to determine where to snap
			if(draggedToIndex == dragStartIndex&&deltaScrollPos!=0f){
				//allow +/- 1 item
				if(deltaScrollPos/Time.fixedDeltaTime>0.1f){
					draggedToIndex+=1;
				}
				else if(deltaScrollPos/Time.fixedDeltaTime<-0.1f){
					draggedToIndex-=1;
				}
			}
			
			
			deltaScrollPos = 0f;
			scrollPos = scrollList.ScrollPosition; //reset last scroll position so the gesture start doesn't accidentally fling the panel

			
			// The target is clamped to 0 through sceneItems.Length-1.
			draggedToIndex = Mathf.Clamp(draggedToIndex, 0, scrollList.sceneItems.Length - 1);
			
			
			// A locked chapter still gets the snap but does not become the current chapter.
			if(!GameProgressManager.GetInstance().IsChapterLocked(draggedToIndex)){
				GameProgressManager.GetInstance().SetCurrentChapter(draggedToIndex);
			}
			
			scrollPositionToSnapTo = IndexToScrollPosition(draggedToIndex);
			snappingToScrollPosition = true;
		
	}
	
	/// <summary>
	/// Jumps straight to the index with no easing and cancels any snap in progress.
	/// </summary>
	public void GoToIndex(int i){
		snappingToScrollPosition = false;
		scrollPositionToSnapTo = IndexToScrollPosition(i);
		scrollList.ScrollPosition = scrollPositionToSnapTo;
	}
	
	int ScrollPositionToIndex(float scrollPosition){
		// Reads the list's current position directly, and callers pass that same value. Count-3 is
		// real items minus one, the number of steps between first and last. With five real items
		// Count is 7, so position 0.6 gives round(0.6×4)=2.
		return Mathf.RoundToInt(scrollList.ScrollPosition*(scrollList.Count-3));
	}
	
	float IndexToScrollPosition(int index){
		// This is the inverse mapping: with five real items, index 2 gives 2/4 = 0.5. It needs at
		// least two real items for a non-zero divisor.
		return (float)index/(scrollList.Count - 3);
	}
}

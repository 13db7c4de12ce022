/*
 * Fades an NGUI widget or panel on this object in and out by tweening a named property. Its status
 * goes from Off or On to Busy while a fade runs. Interact toggles between Show and Hide. The
 * colliders and drag-scroll components beneath the object are switched on only after a fade-in
 * finishes, and off after a fade-out or an instant hide. A linked tracker decides whether the
 * panel may show, and while it reports Off it forces an instant hide every frame. HideOtherPanels
 * asks the dispatcher to instantly hide every other registered panel.
 */
using UnityEngine;
using Holoville.HOTween;

public class BLPanelVisibilityController : MonoBehaviour 
{
	public DefaultTrackableEventHandler TrackableEventHander;

	/// <summary>
	/// Widget has the value 0, the default, so the type reads as Widget until CheckParentType
	/// assigns one.
	/// </summary>
	enum ParentObjectTypes
	{
		Widget,
		Panel = 2
	}
	
	/// <summary>
	/// Name of the property HOTween animates on the widget or panel; "alpha" by default.
	/// </summary>
	public string InteractionParameter = "alpha";

	ParentObjectTypes currentParentObjectType;
	UIWidget parentWidget;
	UIPanel parentPanel;
	public UIScrollView scrollView;
	Collider[] colliders;
	public float InteractionTime;
	public ActionStates CurrentActionStatus
	{
		get{return currentActionStatus;}
	}
	/// <summary>
	/// Set to Busy when a fade starts, and to On or Off only by the completion callbacks or
	/// FastHide, so Show and Hide do nothing while a fade is running.
	/// </summary>
	ActionStates currentActionStatus;
	
	//--------
	
	public void Interact()
	{
		// A Busy status matches no case, so a call during a fade is ignored. When Off, the panel
		// shows only if there is no tracker or the tracker reports On.
		switch(currentActionStatus)
		{
			case ActionStates.On:
			{
				Hide();
				break;
			}
			case ActionStates.Off:
			{
				if(TrackableEventHander != null && TrackableEventHander.ActionState == ActionStates.On)
				{
					Show();
				}
				
				if(TrackableEventHander == null)
				{
					Show();
				}
				break;
			}
		}
	}
	
	public void Show()
	{
		if(currentActionStatus != ActionStates.Busy)
		{
			currentActionStatus = ActionStates.Busy;
			
			switch(currentParentObjectType)
			{
				case ParentObjectTypes.Panel:
				{
					// Tweens the property to 1 as an absolute target, linearly over
					// InteractionTime seconds, and calls AfterShow once it completes.
					HOTween.To(parentPanel, InteractionTime, new TweenParms().Prop(InteractionParameter, 1f, false).OnComplete(AfterShow).Ease(EaseType.Linear));
					break;
				}
				case ParentObjectTypes.Widget:
				{
					HOTween.To(parentWidget, InteractionTime, new TweenParms().Prop(InteractionParameter, 1f, false).OnComplete(AfterShow).Ease(EaseType.Linear));
					break;
				}
			}
		}
	}
	
	public void Hide()
	{
		if(currentActionStatus != ActionStates.Busy)
		{
			currentActionStatus = ActionStates.Busy;
			
			switch(currentParentObjectType)
			{
				case ParentObjectTypes.Panel:
				{
					// Same tween toward 0, ending in AfterHide.
					HOTween.To(parentPanel, InteractionTime, new TweenParms().Prop(InteractionParameter, 0f, false).OnComplete(AfterHide).Ease(EaseType.Linear));
					break;
				}
				case ParentObjectTypes.Widget:
				{
					HOTween.To(parentWidget, InteractionTime, new TweenParms().Prop(InteractionParameter, 0f, false).OnComplete(AfterHide).Ease(EaseType.Linear));
					break;
				}
			}
		}
	}
	
	public void FastHide()
	{
		// Sets Off directly, bypassing the Busy guard, and kills a running fade, so that it cuts the
		// fade short and its callback never runs.
		currentActionStatus = ActionStates.Off;
			
		switch(currentParentObjectType)
		{
			case ParentObjectTypes.Panel:
			{
				HOTween.Kill(parentPanel);
				// Sets alpha directly, whatever property InteractionParameter names.
				parentPanel.alpha = 0;
				break;
			}
			case ParentObjectTypes.Widget:
			{
				HOTween.Kill(parentWidget);
				parentWidget.alpha = 0;
				break;
			}
		}
		// Disables input and sets Off at once instead of waiting for a tween callback.
		AfterHide();
	}
	
	//--------
	
	/// this part is for give possibillity to hide all panels except selected 1
	public void HideOtherPanels()
	{
		// Only a fully shown panel clears the others; while it is fading or hidden this does
		// nothing.
		if(currentActionStatus == ActionStates.On)
		{
			BLPanelsDispatcher.Instance.HideAllPanels(this);
		}
	}
	
	//--------
	
	void CheckParentType()
	{
		parentWidget = GetComponent<UIWidget>();
		parentPanel = GetComponent<UIPanel>();
		
		// A UIWidget takes precedence when both components are present.
		if(parentWidget != null)
		{
			currentParentObjectType = ParentObjectTypes.Widget;
		}
		else
		if(parentPanel != null)
		{
			currentParentObjectType = ParentObjectTypes.Panel;
		}
	}
	
	void AfterShow()
	{
		// Input is enabled only once the fade-in has finished, so the panel takes no input while
		// it is fading in.
		for(int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = true;
		}
		
		// Fetched on each call, so drag scrolls added after Awake are included.
		UIDragScrollView[] dragScrolls = GetComponentsInChildren<UIDragScrollView>();
		
		for(int i = 0; i < dragScrolls.Length; i++)
		{
			dragScrolls[i].enabled = true;
		}
		
		currentActionStatus = ActionStates.On;
		
		/// bugfix for NGUI background mask update:
		if(scrollView != null)
		{
			scrollView.ResetPosition();
			// Scrolls by equal and opposite amounts right after resetting the position.
			scrollView.Scroll(0.05f);
			scrollView.Scroll(-0.05f);
		}
	}
	
	void AfterHide()
	{
		for(int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = false;
		}
		
		UIDragScrollView[] dragScrolls = GetComponentsInChildren<UIDragScrollView>();
		
		for(int i = 0; i < dragScrolls.Length; i++)
		{
			dragScrolls[i].enabled = false;
		}
		
		currentActionStatus = ActionStates.Off;
	}
	
	//-------
	
	void Awake()
	{
		CheckParentType();
		// Starts a fade-out from the authored alpha, so the panel begins hidden and has its input
		// disabled once that fade completes.
		Hide();
		// Colliders are collected only here, so colliders added later are not toggled by AfterShow
		// or AfterHide.
		colliders = GetComponentsInChildren<Collider>();
	}
	
	void Update()
	{
		//-------- if this panel have tracker, then force fast hide if tracker is not visible
		
		if(TrackableEventHander != null && TrackableEventHander.ActionState == ActionStates.Off)
		{
			// Runs every frame while the tracker is Off, killing any fade and leaving the panel at
			// alpha 0 with input disabled.
			FastHide();
		}
	}
}

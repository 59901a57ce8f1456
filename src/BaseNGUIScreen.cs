/*
 * Base for NGUI screen views. Start registers any assigned show, hide and idle clips on the
 * object's Animation component and sets m_hasStarted. Show activates the GameObject and marks the
 * screen as Showing. Update does nothing until Start has finished, then branches on ScreenState.
 * Subclasses extend these virtual hooks.
 */
using UnityEngine;

public class BaseNGUIScreen : MonoBehaviour
{
	protected Animation 	m_animation;
    public AnimationClip 	ShowAnimation;
    public AnimationClip 	HideAnimation;
    public AnimationClip 	IdleAnimation;
	
    public bool             DestroyOnHide;
	
	private bool            m_hasStarted = false;
	private bool []         m_hasClip;
    
	protected BaseScreenState ScreenState;
    protected enum BaseScreenState
    {
        Hiding,
        Showing,
        Idle
    }
    
    public virtual void Show()
    {							
        gameObject.SetActive(true);
		
        ScreenState = BaseScreenState.Showing;
    }
	
    public virtual void Hide()
	{
	}
	
	protected virtual void Update()
	{
		// Update stays idle until Start has registered the clips.
		if (!m_hasStarted)
		{
			return;
		}
		
		switch (ScreenState)
		{	
			case BaseScreenState.Hiding:
				break;

			case BaseScreenState.Showing:
				break;
			
			case BaseScreenState.Idle:
				break;

		}
	}
    
    protected virtual void Start()
    {
        m_animation = animation;
        
        // GetClip looks a clip up by name, so a clip already on the component is not added twice.
        // An unassigned clip field is skipped.
        if (ShowAnimation != null && !m_animation.GetClip(ShowAnimation.name))
        {
            m_animation.AddClip(ShowAnimation, ShowAnimation.name);
        }

        if (HideAnimation != null && !m_animation.GetClip(HideAnimation.name))
        {
            m_animation.AddClip(HideAnimation, HideAnimation.name);
        }

        if (IdleAnimation != null && !m_animation.GetClip(IdleAnimation.name))
        {
            m_animation.AddClip(IdleAnimation, IdleAnimation.name);
        }
		        
        m_hasStarted = true;
    }
}

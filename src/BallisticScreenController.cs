/*
 * Base for a controller that finds its BallisticScreen by the Path a subclass supplies, looks it
 * up under a cached UI root, and binds itself to it during Awake. Show, Hide and IsVisible
 * delegate to that view and do nothing when it wasn't found.
 */
using UnityEngine;

public abstract class BallisticScreenController : MonoBehaviour {

	#region Abstract Class implementation
	private static UIRoot m_uiRoot;
	protected BallisticScreen _view = null;
	protected bool _started = false;

	#endregion

	#region Methods overwritten by base class
	protected virtual void Awake()
	{
		this.InitializeView();
	}

	protected virtual void Start() {}

	protected virtual void OnDestroy() {}

	#endregion

	#region General abstract class methods
	protected virtual void InitializeView()
	{
		// A missing view leaves _view null and _started false; m_view retries the lookup on each
		// read until it succeeds.
		this._view = GetView(this.Path);
		
		if (_view != null)
		{
			_view.SetController(this);
		
			this._started = true;
		}
	}

	public virtual void OnViewEnabled() 
	{
	}
	
	public virtual void OnViewDisabled() 
	{
	}

	#endregion

	#region Show/Hide
	public virtual void Show()
	{
		if (this.IsVisible || this._view == null) return;
		
		this._view.Show();
	}
	
	public virtual void Hide()
	{
		if (!this.IsVisible || this._view == null) return;
		
		this._view.Hide();
	}

	#endregion

	#region Getters and Setters
	public static UIRoot Root
	{
		get 
		{
			// Lazy cache holding the first UIRoot found that carries a BallisticUIContainer. If
			// none does, the search repeats on every read.
			if (m_uiRoot == null)
			{
				UIRoot[] roots = Object.FindObjectsOfType<UIRoot>();
				
				if (roots != null)
				{
					for(int i = 0; i < roots.Length && m_uiRoot == null; i++)
					{
						if (roots[i].GetComponent<BallisticUIContainer>() != null) m_uiRoot = roots[i];
					}
					
				}
			}
			
			return m_uiRoot;	
		}

		set { m_uiRoot = value; }
	}

	protected static BallisticScreen GetView(string p_path, UIRoot p_root = null)
	{
		// A passed root takes precedence over the cached Root; a warning is logged only when both
		// are missing.
		if(Root == null && p_root == null) 
		{
			Debug.LogWarning("UIRoot is null. Unable to locate view @\""+p_path+"\".");
			return null;
		}
		
		Transform tmpTransform;
		if (p_root == null) tmpTransform = Root.transform.Find(p_path);
		else				tmpTransform = p_root.transform.Find(p_path);
		
		if(tmpTransform == null) return null;
		
		return tmpTransform.GetComponent<BallisticScreen>();
	}

	protected virtual string Path
	{
		get { return string.Empty; }
	}

	protected BallisticScreen m_view 
	{ 
		get 
		{
			if (this._view == null) this.InitializeView();
			return this._view;
		} 
	}	
	
	public virtual bool IsVisible { get { return this._view == null ? false : this._view.IsVisible; } }

	protected bool m_started { get { return this._started; } }

	#endregion
}

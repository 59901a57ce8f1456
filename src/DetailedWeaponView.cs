/*
 * Shows one weapon at a time in a detail panel and relays button clicks to its controller.
 * DisplayWeapon clones a hidden reference component for each weapon and keeps the newest clone as
 * current. It slides the previous weapon out and the new one in from the side given by
 * p_direction. The controller turns the previous and next buttons on or off through this view and
 * receives the ends of the 3D call-in and call-out.
 */
using UnityEngine;

public class DetailedWeaponView : BallisticScreen 
{
    [SerializeField]
    private GameObject m_callInProcessing;
    [SerializeField]
    private GameObject m_callOutProcessing;

	[SerializeField]
    private Weapon3dView m_3dView;

	[SerializeField]
	private Weapon2dPreviewComponent m_2dView;
	
	public Transform CallInOutParent;
	public Transform ComponentParent;
	
	[SerializeField]
	private DetailedWeaponComponent m_reference;

    [SerializeField]
    private GameObject m_goButtons;
    [SerializeField]
    private UIButtonMultiTarget m_nextButton;
    [SerializeField]
    private UIButtonMultiTarget m_previousButton;

    [SerializeField]
    GameObject m_callOutWeapon;

    DetailedWeaponComponent m_currentWeapon;
	
	protected DetailedWeaponController m_controller
    {
        get { return base.m_controller as DetailedWeaponController; }
    }

    public void ShowLoading()
    {

    }

    public void HideLoading()
    {

    }

    public void CallOut3dWeapon()
    {
        m_callOutWeapon.SendMessage("OnClick");
    }
	
	/// <summary>
	/// The reference stays inactive; DisplayWeapon clones it for each weapon shown.
	/// </summary>
	protected override void Start()
	{
        base.Start();

		m_reference.gameObject.SetActive(false);
	}

	/// <summary>
	/// p_direction gives the side as a sign. With 1, the old component is hidden with 1, and the
	/// new one starts 2000 units to the right and is shown with -1. With 0, the new component
	/// starts at the origin.
	/// </summary>
	public void DisplayWeapon(Branevia.Ballistic.Presentation.Adapter.IWeaponAdapter p_weapon, bool p_hasHero, float p_xpBonus = 0.0f, int p_direction = 0)
	{
        if (!IsVisible)
        {
            Show();
        }

        // The old component is hidden with the same direction but not destroyed here.
        if (m_currentWeapon != null)
        {
            m_currentWeapon.Hide(p_direction);
			m_2dView.CallOut();
        }

		DetailedWeaponComponent newWeapon = Instantiate(m_reference) as DetailedWeaponComponent;

		newWeapon.name = p_weapon.GetName();
		
		newWeapon.transform.parent = ComponentParent;
		newWeapon.transform.localRotation = m_reference.transform.localRotation;
        newWeapon.transform.localScale = m_reference.transform.localScale * 1f;	
		newWeapon.transform.localPosition = new Vector3(2000 * p_direction, 0, 0);
		
		newWeapon.SetView(this);
		newWeapon.SetWeapon(p_weapon, p_hasHero, p_xpBonus);
		
		newWeapon.Show(p_direction * (-1));

        newWeapon.ShowLockbox(p_weapon.IsLockbox());
		
		m_currentWeapon = newWeapon;
	}

    /// <summary>
    /// The button API takes a disabled flag, so the value is inverted.
    /// </summary>
    public void EnableNextButton(bool p_value)
    {
        m_nextButton.DisableButton(!p_value);
    }

    public void NextOnClick()
    {
        m_controller.NextOnClick();
    }

    public void PreviousOnClick()
    {
        m_controller.PreviousOnClick();
    }

    /// <summary>
    /// The flag is inverted here for the same reason as for the next button.
    /// </summary>
    public void EnablePreviousButton(bool p_value)
    {
        m_previousButton.DisableButton(!p_value);
    }

    public void ShowButtons(bool p_value)
    {
        m_goButtons.SetActive(p_value);
    }

	public Weapon3dView Get3dView()
	{
		return m_3dView;
	}

	public Weapon2dPreviewComponent Get2dView()
	{
		return m_2dView;
	}

    public void OnBuyClick()
    {
        m_controller.OnBuyClick();
    }

    /// <summary>
    /// Private and not called inside this class. Unity's name-based messaging can still reach it,
    /// and it relays the end of the 3D call-in to the controller.
    /// </summary>
    private void Finished3dCallIn()
	{
		m_controller.Finished3dCallIn();
	}
	
	private void Finished3dCallOut()
	{
		m_controller.Finished3dCallOut();
	}
}

/*
 * Shows or hides a GameObject depending on the current platform region, which is checked every
 * frame but acted on only when it changes. Regions lists the exceptions: in
 * AvailableForRegionsExcept mode a listed region hides the object, and in
 * UnavailableForRegionsExcept mode a listed region shows it. The subclass leaves the object active
 * and toggles a UIButtonMultiTarget's disabled state instead, so its Update keeps checking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.branevia.ballistic.platform.utils
{
	public class RegionDependentObject : MonoBehaviour 
	{
		public enum DependencyMode
		{
			AvailableForRegionsExcept,
			UnavailableForRegionsExcept
		}

		public DependencyMode Mode;
		public List< string > Regions;

		string lastRegionChecked;

		protected virtual void Awake()
		{
			// An empty list switches this component off, so Update never polls.
			if ( Regions.Count <= 0 ) { enabled = false; return; }

			UpdateRegion();
		}

		protected void Update()
		{
			UpdateRegion();
		}

		protected void UpdateRegion()
		{
			// Returns early until RAPI and its Localization exist; Update retries on the next
			// frame.
			if ( Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI == null ||
				Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.Localization == null ) { return; }

			string currentRegion = Singleton< Branevia.Integration.Rumble.PlatformCanvas >.Instance.RAPI.Localization.CurrentRegion;
			if ( string.IsNullOrEmpty( currentRegion ) ) { return; }
			// Caching the last region means the match below runs once per change. E.g. Regions
			// ["EU"] in AvailableForRegionsExcept mode and region "EU" gives Disable, while any
			// other region gives Enable.
			if ( currentRegion.Equals( lastRegionChecked ) ) { return; }

			lastRegionChecked = currentRegion;

			switch ( Mode )
			{
				case DependencyMode.AvailableForRegionsExcept:
				{
					for ( int i = 0; i < Regions.Count; i ++ ) 
					{
						if ( lastRegionChecked.Equals( Regions[ i ] ) ) 
						{ 
							Disable(); 
							return; 
						}
					}

					Enable();
				}
				break;

				case DependencyMode.UnavailableForRegionsExcept:
				{
					for ( int i = 0; i < Regions.Count; i ++ ) 
					{
						if ( lastRegionChecked.Equals( Regions[ i ] ) ) 
						{ 
							Enable(); 
							return; 
						}
					}

					Disable();
				}
				break;
			}
		}

		protected virtual void Enable()
		{
			gameObject.SetActive( true );
		}

		protected virtual void Disable()
		{
			gameObject.SetActive( false );
		}
	}

	class UIButtonMultiTargetRegionDependent : RegionDependentObject 
	{
		private UIButtonMultiTarget targetButton;

		protected override void Awake()
		{
			targetButton = GetComponent<UIButtonMultiTarget>();

			// Without the button there is nothing to toggle, so polling is switched off and base
			// Awake is skipped.
			if ( targetButton == null ) { enabled = false; return; }

			base.Awake();
		}

		protected override void Enable()
		{
			if ( targetButton != null ) 
			{ 
				targetButton.DisableButton( false );
			}
		}

		protected override void Disable()
		{
			if ( targetButton != null ) 
			{ 
				targetButton.DisableButton( true );
			}
		}
	}
}

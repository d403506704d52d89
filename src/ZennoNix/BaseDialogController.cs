/*
 * Shared lifecycle for dialog controllers: construction asks the subclass to prepare the dialog,
 * Show and Hide flip IsShown and then call subclass hooks and the display, and a dialog's
 * Dismissed event leads back into Hide. Subclasses decide whether a dialog outlives a hiding.
 */
using UnityEngine;
using iGUI;

using IxleNor;

namespace ZennoNix
{
	public interface IDialogController
	{
		object Dialog { get; }
		bool IsShown { get; set; }
		void Show();
		void Hide();
		void Destroy();
	}
	
	public interface IDialogController <T> : IDialogController
	{
		new T Dialog { get; }
	}

	public abstract class BaseDialogController <T> : IDialogController, IDialogController <T> where T : SmartObjectBase, IDismissableDialog
	{
		protected IDialogDisplay m_dialogDisplay;
		protected T m_dialog;
		/// <summary>
		/// When null, CreateDialog loads the prefab through the default SmartPrefab overload;
		/// otherwise this name picks the prefab.
		/// </summary>
		private string m_nameOfTypeToLoadPrefab;

		public BaseDialogController( IDialogDisplay dialogDisplay ) {
			m_dialogDisplay = dialogDisplay;
			IsShown = false;

			// Runs during base construction, before subclass constructor bodies, so subclass hooks
			// may rely only on field initializers and the base fields set above.
			CreateInternal();
		}

		public BaseDialogController( IDialogDisplay dialogDisplay, string nameOfTypeToLoadPrefab ) {
			m_dialogDisplay = dialogDisplay;
			m_nameOfTypeToLoadPrefab = nameOfTypeToLoadPrefab;
			IsShown = false;

			CreateInternal();
		}

		#region IDialogController <T> implementation

		object IDialogController.Dialog 
		{
			get
			{
				return m_dialog;
			}
		}

		public bool IsShown { 
			get;
			set;
		}

		public T Dialog
		{
			get 
			{
				return m_dialog;
			}
		}

		public void Show()
		{
			// IsShown flips first, so a second Show while shown does nothing.
			if( IsShown == false )
			{
				IsShown = true;
				
				ShowInternal();
				ShowDialogInDialogDisplay();
			}
		}

		public void Hide()
		{
			if( IsShown == true )
			{
				IsShown = false;
				
				// The display is told before HideInternal, which in the non-cached variant removes
				// the dialog and clears m_dialog.
				HideDialogInDialogDisplay();
				HideInternal();
			}
		}

		public void Destroy()
		{
			DestroyInternal();
		}
		
		#endregion
		
		private void HideDialogInDialogDisplay()
		{
			if( m_dialogDisplay != null )
				m_dialogDisplay.HideDialog( m_dialog );
		}

		protected virtual iGUIContainer GetContainer()
		{
			return m_dialogDisplay.GetContainerToDisplay();
		}

		protected T CreateDialog()
		{
			SmartPrefab <T> dialog = null;
			if (m_nameOfTypeToLoadPrefab == null) {
				dialog = SmartPrefab <T>.Create (GetContainer ());	
			} else {
				dialog = SmartPrefab <T>.Create (GetContainer (), m_nameOfTypeToLoadPrefab);
			}

			// Dismissal goes through Hide, whose IsShown guard makes a dismissal after a manual
			// Hide harmless.
			dialog.Script.Dismissed += delegate(IDismissableDialog a) {
				Hide ();
			};

			return dialog.Script;
		}
		
		protected void DestroyDialog()
		{		
			this.GetContainer().removeElement( m_dialog.GetRootElement() );
		}

		protected abstract void CreateInternal();
		protected abstract void DestroyInternal();
		protected abstract void ShowInternal();
		protected abstract void HideInternal();

		protected abstract void ShowDialogInDialogDisplay();
	}
}

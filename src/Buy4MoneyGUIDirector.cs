/*
 * Each dialog shown is stored in m_dialogs with its controller, keyed by the dialog itself.
 * Callbacks hand the dialog back to the caller, which passes it to HideWindow or HidePopup. Both
 * go through Hide, so a window and a popup close the same way. Alerts and the throbber go straight
 * to the shared MessagesGUIContainer and are not tracked here.
 */
using System;
using System.Collections.Generic;
using iGUI;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.Common;
using ZennoNix.StoreKit;

/// <summary>
/// The store for money: a window listing the products with the store's prices and the free offer for watching a
/// video, the throbber, and the purchase messages. Dialogs are handed to the callbacks and closed through HideWindow/HidePopup.
/// </summary>
public class Buy4MoneyGUIDirector
{
	private readonly IDialogDisplay m_dialogDisplay;
	private readonly MessagesGUIContainer m_messages;
	/// <summary>
	/// Holds only dialogs that are still open; Hide removes each entry as it closes the dialog.
	/// </summary>
	private readonly Dictionary<IDialog, IDialogController> m_dialogs = new Dictionary<IDialog, IDialogController>();

	public Buy4MoneyGUIDirector(IDialogDisplay dialogDisplay, MessagesGUIContainer messages)
	{
		m_dialogDisplay = dialogDisplay;
		m_messages = messages;
	}

	/// <summary>Each product is a choice named after its id; "freeVideoOffer" gives shiners for a video; the cross closes.</summary>
	public void ShowStore(PurchaseDescription[] products, Action<PurchaseDescription, IDialog> productSelected, Action freeOfferClicked, Action<IDialog> closed)
	{
		WindowController<iGUISmartPrefab_ChoicePopup> window = new WindowController<iGUISmartPrefab_ChoicePopup>(m_dialogDisplay);
		window.Show();
		iGUISmartPrefab_ChoicePopup dialog = window.Dialog;
		// Registered so Hide can later find this window's controller.
		m_dialogs[dialog] = window;
		dialog.SetContent(Localization.Translate("IDS_BUY4MONEY_STORE_TITLE"), Localization.Translate("IDS_BUY4MONEY_STORE_TEXT"));
		// A null product list still opens the store, with only the free offer.
		foreach (PurchaseDescription product in products ?? new PurchaseDescription[0])
		{
			// Each choice's closure gets its own copy, so a click reports the product it was made
			// for.
			PurchaseDescription selected = product;
			// The label is title, price and currency code; for example "Pack", "0.99" and "USD"
			// give "Pack - 0.99 USD".
			dialog.AddChoice(product.ProductId, string.Format("{0} - {1} {2}", product.Title, product.Price, product.CurrencyCode), true,
				() => productSelected(selected, dialog));
		}
		dialog.AddChoice("freeVideoOffer", Localization.Translate("IDS_BUY4MONEY_FREE_VIDEO_OFFER"), true, freeOfferClicked);
		// Dismissing only reports through closed; the window stays in m_dialogs until the caller
		// hides it.
		dialog.Dismissed += d => closed(dialog);
	}

	public void ShowCompletedPurchaseAlert(Reward product, Action<IDialog> closed)
	{
		// The reward's Money and Coins amounts fill the translated text, in that order.
		string text = Localization.Translate("IDS_BUY4MONEY_PURCHASE_COMPLETED", product.XmlModel.Money, product.XmlModel.Coins);
		ShowInformation(Localization.Translate("IDS_BUY4MONEY_PURCHASE_COMPLETED_TITLE"), text, closed);
	}

	public void ShowFailedPurchaseAlert(PurchaseDescription product, Action<IDialog> closed)
	{
		string text = Localization.Translate("IDS_BUY4MONEY_PURCHASE_FAILED", product.Title);
		ShowInformation(Localization.Translate("IDS_BUY4MONEY_PURCHASE_FAILED_TITLE"), text, closed);
	}

	public void HideWindow(IDialog screen)
	{
		Hide(screen);
	}

	public void HidePopup(IDialog screen)
	{
		Hide(screen);
	}

	public void ShowThrobber()
	{
		m_messages.ShowThrobber();
	}

	public void ShowThrobber(string message)
	{
		m_messages.ShowThrobber(message);
	}

	public void HideThrobber()
	{
		m_messages.HideThrobber();
	}

	public void ShowInternetOfflineMessage()
	{
		m_messages.ShowAlert(Localization.Translate("IDS_BUY4MONEY_INTERNET_OFFLINE"));
	}

	public void ShowInvalidItemsMessage()
	{
		m_messages.ShowAlert(Localization.Translate("IDS_BUY4MONEY_INVALID_ITEMS"));
	}

	public void ShowPendingTransactionMessage()
	{
		m_messages.ShowAlert(Localization.Translate("IDS_BUY4MONEY_PENDING_TRANSACTION"));
	}

	public void ShowPurchaseDisabledMessage()
	{
		m_messages.ShowAlert(Localization.Translate("IDS_BUY4MONEY_PURCHASE_DISABLED"));
	}

	public void ShowPurchaseProcessingMessage()
	{
		m_messages.ShowAlert(Localization.Translate("IDS_BUY4MONEY_PURCHASE_PROCESSING"));
	}

	private void ShowInformation(string title, string text, Action<IDialog> closed)
	{
		AlertController<iGUISmartPrefab_InformationPopup> alert = new AlertController<iGUISmartPrefab_InformationPopup>(m_dialogDisplay);
		alert.Show();
		iGUISmartPrefab_InformationPopup dialog = alert.Dialog;
		m_dialogs[dialog] = alert;
		dialog.SetTitle(title);
		dialog.SetDescription(text);
		dialog.SetButtonLable(Localization.Translate("IDS_OK"));
		// Both OK and dismissal report through closed, so the caller may receive the same dialog
		// more than once.
		dialog.ContinueButtonClicked += d => closed(dialog);
		dialog.Dismissed += d => closed(dialog);
	}

	private void Hide(IDialog screen)
	{
		IDialogController controller;
		// A null, unknown or already hidden dialog is ignored. The entry is removed before hiding,
		// so a repeated call does nothing.
		if (screen != null && m_dialogs.TryGetValue(screen, out controller))
		{
			m_dialogs.Remove(screen);
			controller.Hide();
		}
	}
}

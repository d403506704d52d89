/*
 * Shows a button with a text, an amount and a currency icon, and redoes the layout only when one
 * of those three changes. Init fills all six components from a derived class's six-out
 * BindComponents override. It then runs SmartButtonBase.Init, which receives the same button
 * through the sealed one-out overload and wires click handling to it. SetLabel compares each value
 * with the one last applied and touches only the parts that differ.
 */
using System;
using UnityEngine;

using iGUI;
using IxleNor.Common;
using ZennoNix;

public class CurrencyTextSmartButtonBase : SmartButtonBase, ICurrencyLabelWithText
{
    [NonSerialized]
    iGUIButton button;

    [NonSerialized]
    iGUILabel amountLabel;

    [NonSerialized]
    iGUILabel textLabel;

    [NonSerialized]
    iGUIImage currencyImage;

    [NonSerialized]
    CurrencyResourceSize imageSize = CurrencyResourceSize.Medium;

    [NonSerialized]
    iGUIContainer layoutContainer;

    string m_currentText;

    string m_currentAmount;

    Currency? m_currentCurrency;

    protected virtual void BindComponents (out  iGUIButton button, out  iGUILabel textLabel, out  iGUILabel amountLabel, out  iGUIImage currencyImage, out  CurrencyResourceSize imageSize, out  iGUIContainer layoutContainer)
    {
        throw new InvalidOperationException("BindComponents must be overridden in a derived class.");
    }

    /// <summary>
    /// Sealed so derived classes bind through the six-out overload only; this just returns the
    /// button already stored by Init, so it is valid only after that binding has run.
    /// </summary>
    protected sealed override void BindComponents (out  iGUIButton button)
    {
        button = this.button;
    }


    protected override void Init ()
    {
        // Binding must come before base.Init, because base.Init calls the one-out BindComponents,
        // which reads the button field filled here.
        BindComponents(out button, out textLabel, out amountLabel, out currencyImage, out imageSize, out layoutContainer);
        base.Init();
    }

    #region ICurrencyLabelWithText implementation
    public void SetLabel (string text, string amount, Currency currency)
    {
        Boolean anyChanges = false;

        if (m_currentText != text) {
            textLabel.label.text = text;
            textLabel.CollapseWidth();
            m_currentText = text;
            anyChanges = true;
        }

        if (m_currentAmount != amount) {
            amountLabel.label.text = amount;
            amountLabel.CollapseWidth();
            m_currentAmount = amount;
            anyChanges = true;
        }

        // On the first call the cached currency is null, so the icon is always loaded once even if
        // the later values repeat.
        if (!m_currentCurrency.HasValue || m_currentCurrency != currency) {
            currencyImage.image = CurrencyIconResourceLoader.GetTextureForCurrency(currency, imageSize);
            ZennoNix.iGUIZennoNixHelper.AdjustImageSizeByTextureSize(currencyImage);
            m_currentCurrency = currency;
            anyChanges = true;
        }

        if (anyChanges) {
            // The layout container is optional; when none is bound, only the button rect is
            // refreshed.
            if (layoutContainer != null)
            {
                layoutContainer.CollapseWidthAndHeight();
            }
            button.container.refreshRect();
        }
    }
    #endregion
}

/*
 * Shows a popup panel beside an anchor rectangle, with an arrow pointing back at the anchor.
 * Create puts the popup's container in a modal window above a full-window transparent button, and
 * a click on that button dismisses the popup. Init takes the panel, four arrow images and arrow
 * metrics from a derived class and scales the metrics by the root's DPI factor. SetPosition scores
 * candidate spots around the anchor and moves the popup to the best one. It then enables only the
 * arrow facing the anchor and centres it on the part of the anchor the panel spans. Dismiss tears
 * down the modal window and raises Dismissed once.
 */
using System;
using UnityEngine;
using log4net;
using iGUI;
using IxleNor.Common;

namespace iGUI
{
    public class PopupBase : SmartObjectBase
    {
        private static ILog LOG = LogManager.GetLogger(typeof(iGUI.PopupBase));

        //
        // PUBLIC METHODS
        //
        // The event that is raised when this popup is dismissed.
        public event SmartObjectEventHandler Dismissed;

        /// <summary>
        /// Creates the popup inside a modal window that closes it on an outside click.
        /// </summary>
        public static SmartPrefab<T> Create<T> () where T : PopupBase
        {
            // The window gets an empty style so it draws nothing itself, and it is brought to the
            // front and made modal so input goes only to it.
            iGUIWindow modalWindow = iGUIRoot.instance.addElement<iGUIWindow>(new Rect(0, 0, 1, 1));
            modalWindow.style = new GUIStyle();
            modalWindow.bringToFrontLate();
            modalWindow.isModal = true;
            modalWindow.autoPadding = false;
            modalWindow.padding = new RectOffset(0, 0, 0, 0);

            // This button also gets an empty style. It covers the window behind the popup, so any
            // click that misses the popup lands on it.
            iGUIButton closeButton = modalWindow.addElement<iGUIButton>(new Rect(0, 0, 1, 1));
            closeButton.style = new GUIStyle();
            //need to set order after rect and style to properly determine which button was clicked
            closeButton.setOrder(0);
            // The rect is set again after setOrder, per the ordering note above.
            closeButton.setPositionAndSize(new Rect(0, 0, 1, 1));

            // Order 1 puts the popup container above the close button at order 0, so clicks inside
            // the popup do not reach the close button.
            iGUIContainer container = modalWindow.addElement<iGUIContainer>(new Rect(0, 0, 1, 1));
            //needs order to be able to set other order options
            container.setOrder(1);

            SmartPrefab<T> smartPrefab = SmartPrefab<T>.Create(container);
            T popup = smartPrefab.Script;

            // This links the popup to its window and button so that Dismiss can remove them later.
            popup.SetContainerWindow(modalWindow, closeButton);

            return smartPrefab;
        }

        public static SmartPrefab<T> Show<T> (Rect anchorRect) where T : PopupBase
        {
            // Show only creates the popup and positions it at the anchor; it adds no further
            // setup.
            var smartPrefab = Create<T>();
            T popup = smartPrefab.Script;
            popup.SetPosition(anchorRect);
            return smartPrefab;
        }

        protected virtual void BindComponents (out  iGUIContainer popup, out  iGUIImage pointerLeft, out  iGUIImage pointerRight, out  iGUIImage pointerUp, out  iGUIImage pointerDown, out  iGUIPanel panel, out  Vector2 topBottomArrowSize, out  float topBottomArrowXOffset, out  Vector2 leftRightArrowSize, out  float leftRightArrowYOffset)
        {
            throw new InvalidOperationException("BindComponents must be overridden in a derived class.");
        }

        protected override void Init ()
        {
            BindComponents(out m_popup, out m_pointerLeft, out m_pointerRight, out m_pointerUp, out m_pointerDown, out m_panel, out m_topBottomArrowSize, out m_topBottomArrowXOffset, out m_leftRightArrowSize, out m_leftRightArrowYOffset);

            // The arrow sizes and offsets are compared with absolute rects in SetPosition, so they
            // are scaled here into the same DPI-scaled units. For example, a 16-wide arrow with a
            // DPI scale of 2 becomes 32.
            var dpiScale = m_popup.root.dpiScale;
            m_topBottomArrowXOffset *= dpiScale;
            m_topBottomArrowSize *= dpiScale;
            m_leftRightArrowYOffset *= dpiScale;
            m_leftRightArrowSize *= dpiScale;
        }

        public void Dismiss ()
        {
            // The window is nulled after teardown, so a second Dismiss call does nothing and
            // Dismissed is raised only once.
            if (m_modalWindow) {
                LOG.Debug(Time.frameCount + " popup dismissed");

                m_modalWindow.removeAll();
                m_modalWindow.RemoveFromParent();
                GameObject.Destroy(m_modalWindow);
                m_modalWindow = null;
                m_closeButton = null;

                OnDismiss();
            }
        }

        public void SetPosition (Rect anchorRect)
        {
            // The popup is placed with an absolute position, which the warning says needs the
            // parent container to use Free layout; other layouts only log a warning.
            if (m_popup.GetParentContainer().layout != iGUILayout.Free)
            {
                LOG.WarnFormat("Parent container should have Free layout to show popup properly.\ncontainer:{0} layout:{1}", m_popup.GetParentContainer(), m_popup.GetParentContainer().layout);
            }
            
            m_anchorRect = anchorRect;

            Rect screenRect = m_popup.root.getAbsoluteRect();

            Rect currentPopupRect = m_popup.getAbsoluteRect();
            Rect currentPanelRect = m_panel.getAbsoluteRect();

            PositionType positionType;
            // Placement is computed for the panel, not the popup root, because the arrows sit
            // outside the panel inside the same popup.
            Rect bestRect = GetBestPosition(currentPanelRect,
                m_anchorRect, screenRect, out positionType,
                m_leftRightArrowSize.x, m_leftRightArrowSize.y, m_leftRightArrowYOffset,
                m_topBottomArrowSize.x, m_topBottomArrowSize.y, m_topBottomArrowXOffset);
            
            //defined in screen coordinates
            Vector2 delta = new Vector2(currentPanelRect.x - currentPopupRect.x, currentPanelRect.y - currentPopupRect.y);
            //defined in screen coordinates
            Vector2 posVec = new Vector2(bestRect.x - delta.x, bestRect.y - delta.y);

            iGUIContainer parentContainer = m_popup.container;
            m_popup.SetPositionFixed(parentContainer.PointToClient(posVec));

            //setting arrow position
            m_pointerLeft.setEnabled(false);
            m_pointerRight.setEnabled(false);
            m_pointerUp.setEnabled(false);
            m_pointerDown.setEnabled(false);
            iGUIElement activePointer = null;
            // The arrow points back toward the anchor, so it is on the panel side opposite the
            // chosen side. A popup placed left of the anchor shows its right arrow.
            switch (positionType)
            {
                case PositionType.Left:
                    activePointer = m_pointerRight;
                    break;
                case PositionType.Right:
                    activePointer = m_pointerLeft;
                    break;
                case PositionType.Top:
                    activePointer = m_pointerDown;
                    break;
                case PositionType.Bottom:
                    activePointer = m_pointerUp;
                    break;
            }
            // GetBestPosition always sets one of the four position types, so one arrow is always
            // enabled here.
            activePointer.setEnabled(true);

            iGUIContainer pointerParentContainer = activePointer.GetParentContainer();
            var pointerPos = GUIExtensions.GetPosition(activePointer.positionAndSize);
            Vector2 pointerScreenPos = pointerParentContainer.PointToScreen(pointerPos);
            float pointerScreenX = pointerScreenPos.x;
            float pointerScreenY = pointerScreenPos.y;

            switch (positionType)
            {
                case PositionType.Left:
                case PositionType.Right:
                    {
                        // The arrow centre must lie within both the anchor's span and the panel's
                        // edge, inset by the offset and half the arrow. With the anchor at
                        // 100–140, the panel at 50–250, an offset of 10 and a 20-high arrow, the
                        // range is 100–140.
                        var minY = Mathf.Max(m_anchorRect.yMin, bestRect.yMin + m_leftRightArrowYOffset + m_leftRightArrowSize.y / 2f);
                        var maxY = Mathf.Min(m_anchorRect.yMax, bestRect.yMax - m_leftRightArrowYOffset - m_leftRightArrowSize.y / 2f);

                        // The midpoint of that range minus half the arrow gives the arrow's top;
                        // in the example this is 120 - 10 = 110.
                        pointerScreenY = (maxY + minY)/2f - m_leftRightArrowSize.y / 2;
                    }
                    break;
                case PositionType.Top:
                case PositionType.Bottom:
                    {
                        // The same clamping is applied along X for arrows above or below the
                        // panel, using the top/bottom arrow width and offset.
                        var minX = Mathf.Max(m_anchorRect.xMin, bestRect.xMin + m_topBottomArrowXOffset + m_topBottomArrowSize.x / 2f);
                        var maxX = Mathf.Min(m_anchorRect.xMax, bestRect.xMax - m_topBottomArrowXOffset - m_topBottomArrowSize.x / 2f);

                        pointerScreenX = (maxX + minX) / 2f - m_topBottomArrowSize.x / 2;
                    }
                    break;
            }

            Vector2 pointerScreenSpace = new Vector2(pointerScreenX, pointerScreenY);
            //pointer position relative to its parent
            Vector2 pointerParentSpace = pointerParentContainer.PointToClient(pointerScreenSpace);
            // Only the axis along the panel edge is recomputed; the other coordinate keeps the
            // arrow's existing position in its parent.
            activePointer.setPosition(pointerParentSpace);
        }

        //
        // PRIVATE FIELDS
        //
        [NonSerialized]
        iGUIContainer m_popup;
        [NonSerialized]
        iGUIImage m_pointerDown;
        [NonSerialized]
        iGUIImage m_pointerLeft;
        [NonSerialized]
        iGUIImage m_pointerRight;
        [NonSerialized]
        iGUIImage m_pointerUp;

        [NonSerialized]
        iGUIPanel m_panel;
        /// <summary>
        /// The last anchor passed to SetPosition, in screen coordinates.
        /// </summary>
        Rect m_anchorRect = new Rect(0, 0, 0, 0);
        //is not base width, but width, adjusted with screen width
        float m_topBottomArrowXOffset;
        Vector2 m_topBottomArrowSize;
        //is not base height, but height, adjusted with screen height
        float m_leftRightArrowYOffset;
        Vector2 m_leftRightArrowSize;

        /// <summary>
        /// These hold the modal window and its close button from Create; both are nulled by
        /// Dismiss.
        /// </summary>
        iGUIButton m_closeButton;
        iGUIWindow m_modalWindow;
        //
        // PRIVATE METHODS
        //
        void SetContainerWindow(iGUIWindow modalWindow, iGUIButton closeButton)
        {
            m_modalWindow = modalWindow;
            m_closeButton = closeButton;

            m_closeButton.WrapButtonClickCallback(closeButton_click);
        }

        void closeButton_click (iGUIElement caller)
        {
            LOG.Debug(Time.frameCount + " popup close click");

            Dismiss();
        }

        /// <summary>
        /// Overrides that extend this must call the base method, or Dismissed is not raised.
        /// </summary>
        protected virtual void OnDismiss()
        {
            if (Dismissed != null) {
                Dismissed(this);
            }
        }

        static Rect GetBestPosition(Rect panelRect, Rect anchorRect, Rect screenRect, out PositionType positionType, float leftRightArrowWidth, float leftRightArrowHeight, float leftRightArrowYOffset, float topBottomArrowWidth, float topBottomArrowHeight, float topBottomArrowXOffset)
        {
            // Side placements slide vertically between two limits. At Y1 the panel's bottom sits
            // at anchor.yMin plus arrow height and offset, and at Y2 its top sits at anchor.yMax
            // minus the same, so the arrow can still meet the anchor. The top and bottom X limits
            // follow the same rule horizontally.
            float rightLeftY1 = anchorRect.yMin - panelRect.height + leftRightArrowHeight + leftRightArrowYOffset;
            float rightLeftY2 = anchorRect.yMax - leftRightArrowHeight - leftRightArrowYOffset;

            float topBottomX1 = anchorRect.xMin - panelRect.width + topBottomArrowWidth + topBottomArrowXOffset;
            float topBottomX2 = anchorRect.xMax - topBottomArrowWidth - topBottomArrowXOffset;

            float panelArea = panelRect.GetArea();
            // Starting at float.MinValue makes the first candidate become the initial best.
            float maxPercent = float.MinValue;
            Rect bestRect = new Rect(0,0,0,0);
            positionType = PositionType.Right;

            //priority bonus of each side
            float coef;
            // Each side tries 9 evenly spaced candidates. A candidate's score is the visible share
            // of its area scaled to 0–1000, plus a centrality bonus of 10×(4−|i−4|), which is 40
            // at the middle slot and 0 at the ends, plus this side bonus (right 4, left 3, top 2,
            // bottom 1). A fully visible centred candidate on the right scores 1044 and beats the
            // same one on the left at 1043. A right candidate that is 1% hidden scores 1034 and
            // loses to it.
            coef = 4;

            //from left to right
            for (int i = 0; i < 9; i++)
            {
                float x = anchorRect.xMax + leftRightArrowWidth;
                float y = rightLeftY1 + i*(rightLeftY2 - rightLeftY1)/8;
                Rect tryRect = new Rect(x, y, panelRect.width, panelRect.height);

                float currentPercent = 1000*tryRect.GetIntersectionArea(screenRect)/panelArea;
                float currentDistribution = 10 * (4 - System.Math.Abs(i - 4));
                float adjustedPercent = currentPercent + currentDistribution + coef;
                // The comparison is strict, so on an exact tie the candidate tried earlier is
                // kept.
                if (adjustedPercent > maxPercent)
                {
                    maxPercent = adjustedPercent;
                    bestRect = tryRect;
                    positionType = PositionType.Right;
                }
            }

            coef = 3;

            //from right to left
            for (int i = 0; i < 9; i++)
            {
                // The left candidate's right edge sits the arrow width left of anchor.xMin.
                float x = anchorRect.xMin - leftRightArrowWidth - panelRect.width;
                float y = rightLeftY1 + i*(rightLeftY2 - rightLeftY1)/8;
                Rect tryRect = new Rect(x, y, panelRect.width, panelRect.height);

                float currentPercent = 1000*tryRect.GetIntersectionArea(screenRect)/panelArea;
                float currentDistribution = 10 * (4 - System.Math.Abs(i - 4));
                float adjustedPercent = currentPercent + currentDistribution + coef;
                if (adjustedPercent > maxPercent)
                {
                    maxPercent = adjustedPercent;
                    bestRect = tryRect;
                    positionType = PositionType.Left;
                }
            }

            coef = 2;

            //from top to bottom
            for (int i = 0; i < 9; i++)
            {
                float x = topBottomX1 + i*(topBottomX2 - topBottomX1)/8;
                // The top candidate's bottom edge sits the arrow height above anchor.yMin.
                float y = anchorRect.yMin - topBottomArrowHeight - panelRect.height;
                Rect tryRect = new Rect(x, y, panelRect.width, panelRect.height);

                float currentPercent = 1000*tryRect.GetIntersectionArea(screenRect)/panelArea;
                float currentDistribution = 10 * (4 - System.Math.Abs(i - 4));
                float adjustedPercent = currentPercent + currentDistribution + coef;
                if (adjustedPercent > maxPercent)
                {
                    maxPercent = adjustedPercent;
                    bestRect = tryRect;
                    positionType = PositionType.Top;
                }
            }

            coef = 1;

            //from bottom to top
            for (int i = 0; i < 9; i++)
            {
                float x = topBottomX1 + i*(topBottomX2 - topBottomX1)/8;
                // The bottom candidate starts the arrow height below anchor.yMax.
                float y = anchorRect.yMax + topBottomArrowHeight;
                Rect tryRect = new Rect(x, y, panelRect.width, panelRect.height);

                float currentPercent = 1000*tryRect.GetIntersectionArea(screenRect)/panelArea;
                float currentDistribution = 10 * (4 - System.Math.Abs(i - 4));
                float adjustedPercent = currentPercent + currentDistribution + coef;
                if (adjustedPercent > maxPercent)
                {
                    maxPercent = adjustedPercent;
                    bestRect = tryRect;
                    positionType = PositionType.Bottom;
                }
            }

            return bestRect;
        }


        private enum PositionType
        {
            Left,
            Right,
            Top,
            Bottom
        }
    }
}

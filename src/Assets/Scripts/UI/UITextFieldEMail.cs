/*
 * Single-line text field that, after losing focus with text too wide for its box, shows a
 * shortened copy ending in "..." and keeps the full text aside to restore on focus. PositionCaret
 * does the measuring. A recursive call decides how many characters the shortened copy keeps, then
 * scrolls the text sideways so the caret sits at the right margin. LostFocus and GotFocus swap
 * between the stored full text and the shortened one.
 */
using UnityEngine;

public class UITextFieldEMail : UITextField
{

    /// <summary>
    /// Full text, saved on every LostFocus before any shortening.
    /// </summary>
    protected string realText;
    /// <summary>
    /// Width the "..." adds, measured as "A..." minus "A" so both use the same font metrics.
    /// </summary>
    protected float dotsWidth;
    /// <summary>
    /// Number of characters the shortened text keeps; 0 means the text fits and is shown whole.
    /// </summary>
    protected int numShowStringChars;

    public override void Start()
    {
        commitOnLostFocus = true;

        // The lost-focus callback is routed to this class's LostFocus, and these are set before
        // base.Start runs.
        scriptWithMethodToInvoke = this;
        methodToInvoke = "LostFocus";

        base.Start();

        dotsWidth = spriteText.GetScreenWidth("A...") - spriteText.GetScreenWidth("A");
    }

    public override void LostFocus()
    {

        realText = spriteText.Text;
        if (numShowStringChars > 0)
        {
            // For example, with 5 kept characters "abcdefgh" becomes "abcde...".
            spriteText.Text = spriteText.Text.Substring(0, numShowStringChars) + "...";
            // Scrolling is undone so the shortened text starts at the left edge.
            spriteText.transform.localPosition = origTextPos;
            PositionCaret(false);

            spriteText.ClippingRect = clientClippingRect;
        }

        base.LostFocus();
    }

    public override bool GotFocus()
    {

        if (numShowStringChars > 0)
        {
            // The full text is only restored when a shortened copy was shown; otherwise the
            // displayed text is already complete.
            spriteText.Text = realText;
            PositionCaret(true);
        }
        return base.GotFocus();
    }

    /// <summary>
    /// With recur false it only places the caret. With recur true it first updates
    /// numShowStringChars and scrolls the text, then calls itself with false so the caret follows
    /// the moved text.
    /// </summary>
    protected override void PositionCaret(bool recur)
    {

        if (multiline)
        {  // Handle vertical positioning for multiline
            base.PositionCaret(recur);
            return;
        }

        if (spriteText == null) return;
        if (caret == null)
        {
            // With no caret, only the text position is updated.
            PositionText();
            return;
        }

        float carOffset = (caretSize.x + caretOffset.x);

        // Get the position of the caret inside the delimeters of the
        // space for the text, in local coordinates;
        Vector3 pos = transform.InverseTransformPoint(spriteText.GetInsertionPointPos(spriteText.PlainIndexToDisplayIndex(insert)));

        float newCaretPosX = pos.x + carOffset;
        if (recur)
        {

            float textWidth = spriteText.UnclippedBottomRight.x - spriteText.UnclippedTopLeft.x;
            float spaceForText = marginBottomRight.x - marginTopLeft.x;

            if (textWidth + dotsWidth >= spaceForText)
            {


                // Set when the text first overflows: 20 characters gives 19. It keeps that value
                // as the text grows and is recomputed only when the text shrinks to that many
                // characters or fewer.
                if (numShowStringChars == 0 || numShowStringChars >= Text.Length)
                {
                    numShowStringChars = Text.Length - 1;
                }

            }
            else
            {
                numShowStringChars = 0;
            }


            // When the text and caret fit, any scrolling is undone by snapping back to the
            // original position.
            if (textWidth + carOffset <= spaceForText)
            {
                if (spriteText.transform.localPosition.x != origTextPos.x)
                {
                    spriteText.transform.localPosition = origTextPos;
                    PositionCaret(false);
                    spriteText.ClippingRect = clientClippingRect;
                    return;
                }

            }
            else
            {
                // For overflowing text, the text is shifted by the caret's distance from the right
                // margin so the caret lands on it. With the caret at 80 and the margin at 100, the
                // text moves 20 to the right.
                if (newCaretPosX < marginBottomRight.x)
                {

                    spriteText.transform.localPosition = spriteText.transform.localPosition + (Vector3.right * Mathf.Abs(marginBottomRight.x - newCaretPosX));
                    PositionCaret(false);
                    spriteText.ClippingRect = clientClippingRect;
                    return;
                }
                else if (newCaretPosX > marginBottomRight.x)
                {

                    spriteText.transform.localPosition = spriteText.transform.localPosition - (Vector3.right * Mathf.Abs(marginBottomRight.x - newCaretPosX));
                    PositionCaret(false);
                    spriteText.ClippingRect = clientClippingRect;
                    return;
                }
            }
        }

        // The clipping-update transition is stopped before the caret moves and started again
        // afterwards.
        transitions[(int)EZTransitionType.CLIPPING_UPDATE].list[0].StopSafe();
        caret.transform.localPosition = pos;
        transitions[(int)EZTransitionType.CLIPPING_UPDATE].list[0].Start();
        if (caret.animations.Length > 0) caret.DoAnim(0);

        caret.ClippingRect = clientClippingRect;
    }
}

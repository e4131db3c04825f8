/*
 * Runs the base wrap, then keeps the scroll view held within its panel after every wrap.
 */
using UnityEngine;

public class CustomWrapContent : UIWrapContent
{
    public override void WrapContent()
    {
        base.WrapContent();
        mScroll.restrictWithinPanel = true;
    }
}

/*
 * Lists promotion kinds; any use of the type raises an obsolete warning when compiling.
 */
using System;

namespace com.branevia.ballistic.model.settings.promotion
{
    [Obsolete("Will be replaced by in item promotion configuration and a banner manager")]
    public enum PromotionType
    {
        None,
        Hero,
        Subscription,
        General,
    }
}

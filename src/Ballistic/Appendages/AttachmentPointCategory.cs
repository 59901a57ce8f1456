/*
 * Numbers attachment points in blocks: body points from 0, arm points from 500, first-person
 * weapon points from 1000 and third-person weapon points from 2000, so a value's range shows which
 * group it belongs to.
 */
namespace Ballistic.Appendages
{
    /// <summary>
    /// Attachment Points used by the different types of vanity items.
    /// </summary>
    public enum AttachmentPointCategory
    {
        /// <summary>
        /// None sits at -1, below every block, so it cannot collide with Head at 0.
        /// </summary>
        None = -1,

        Head = 0,

        LeftEye = 1,
        
        RightEye = 2,
        
        Face = 3,

        Back = 4,

        BodyAttachmentPoint5 = 5,

        BodyAttachmentPoint6 = 6,

        BodyAttachmentPoint7 = 7,

        BodyAttachmentPoint8 = 8,

        BodyAttachmentPoint9 = 9,

        LeftMiddleFinger  = 500,
        ArmsAttachmentPoint1 = 501,
        ArmsAttachmentPoint2 = 502,
        ArmsAttachmentPoint3 = 503,
        ArmsAttachmentPoint4 = 504,
        ArmsAttachmentPoint5 = 505,
        ArmsAttachmentPoint6 = 506,

        FirstPersonBarrelTop = 1000,
        FirstPersonWeaponAttachmentPoint1 = 1001,
        FirstPersonWeaponAttachmentPoint2 = 1002,
        FirstPersonWeaponAttachmentPoint3 = 1003,
        FirstPersonWeaponAttachmentPoint4 = 1004,
        FirstPersonWeaponAttachmentPoint5 = 1005,
        FirstPersonWeaponAttachmentPoint6 = 1006,

        /// <summary>
        /// Each weapon block puts the barrel top at its base and six numbered points just above it,
        /// so matching first- and third-person points differ by exactly 1000, as 1003 and 2003 do.
        /// </summary>
        ThirdPersonBarrelTop = 2000,
        ThirdPersonWeaponAttachmentPoint1 = 2001,
        ThirdPersonWeaponAttachmentPoint2 = 2002,
        ThirdPersonWeaponAttachmentPoint3 = 2003,
        ThirdPersonWeaponAttachmentPoint4 = 2004,
        ThirdPersonWeaponAttachmentPoint5 = 2005,
        ThirdPersonWeaponAttachmentPoint6 = 2006,
    }
}

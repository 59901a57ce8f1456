using System.Linq;

namespace com.branevia.platform.rapi
{
    /// <summary>
    /// Enumeration that represents the states in which a friendship might be.
    /// </summary>
    public enum FriendshipAcceptanceStatus : int
    {
        /// <summary>
        /// Represents a friendship that has been offered to a player, but has not yet been replied to.
        /// </summary>
        Proposed = 0,

        /// <summary>
        /// Represents a friendship that has been offered to a player, who has accepted said offer.
        /// </summary>
        Accepted = 1,

        /// <summary>
        /// Represents a friendship that has been offered to a player, who has declined said offer.
        /// </summary>
        Declined = 2,

        /// <summary>
        /// Represents a friendship that has been offered to a player, and is waiting a reply from them.
        /// </summary>
        Pending = 3,

        /// <summary>
        /// Indicates that the Friendship is blocked/unknown/undefined.
        /// </summary>
        Unknown = 4
    }
}

/*
 * Immutable request carrying one flag, which the mapper sends with logout.
 */
using UnityEngine;

internal class ConnectionManagerRequest
{
    internal bool ReleaseProfileAfterSave
    {
        get;
        private set;
    }

    internal ConnectionManagerRequest(bool p_releaseProfileAfterSave)
    {
        this.ReleaseProfileAfterSave = p_releaseProfileAfterSave;
    }
}

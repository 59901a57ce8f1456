/*
 * Defines a result type for each party operation, all deriving from PartyResponse, which holds
 * only a success flag. Most subclasses add nothing, so their runtime type alone tells
 * PartyResponseHandler.HandleResponse which dispatch to run. PartyCreateResponse adds the new
 * party's info, and PartyRejectResponse adds the rejected party's key. Each ToString nests the
 * base text; for example, a failed disband prints (PartyDisbandResponse Base=(PartyResponse
 * Success=False)).
 */
namespace Branevia.Ballistic.Party
{
    public class PartyCreateResponse : PartyResponse
    {
        public PartyCreateResponse()
        {
            // Starts with an empty PartyInfo rather than null, so a default-built response still
            // has a non-null PartyInfo for ToString and for listeners.
            PartyInfo = new PartyInfo();
        }

        public PartyCreateResponse(bool p_success, PartyInfo p_partyInfo) : base(p_success)
        {
            PartyInfo = p_partyInfo;
        }

        /// <summary>
        /// Builds the PartyInfo from the party and owner keys. On success, DispatchCreateResponse
        /// makes this object the current party and joins the conference using its PartyGukey.
        /// </summary>
        public PartyCreateResponse(bool p_success, string p_partyGukey, string p_ownerGukey) : base(p_success)
        {
            PartyInfo = new PartyInfo(p_partyGukey, p_ownerGukey);
        }

        public PartyInfo PartyInfo
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return string.Format("(PartyCreateResponse Base={0}, PartyInfo={1})", base.ToString(), PartyInfo);
        }
    }

    /// <summary>
    /// Carries only the success flag. On success, the response handler clears the current party and
    /// leaves the conference.
    /// </summary>
    public class PartyDisbandResponse : PartyResponse
    {
        public PartyDisbandResponse()
        {
        }

        public PartyDisbandResponse(bool p_success) : base(p_success)
        {
        }

        public override string ToString()
        {
            return string.Format("(PartyDisbandResponse Base={0})", base.ToString());
        }
    }

    public class PartyInviteResponse : PartyResponse
    {
        public PartyInviteResponse()
        {
        }

        public PartyInviteResponse(bool p_success) : base(p_success)
        {
        }

        public override string ToString()
        {
            return string.Format("(PartyInviteResponse Base={0})", base.ToString());
        }
    }

    public class PartyKickResponse : PartyResponse
    {
        public PartyKickResponse()
        {
        }

        public PartyKickResponse(bool p_success) : base(p_success)
        {
        }

        public override string ToString()
        {
            return string.Format("(PartyKickResponse Base={0})", base.ToString());
        }
    }

    public class PartyLeaveResponse : PartyResponse
    {
        public PartyLeaveResponse()
        {
        }

        public PartyLeaveResponse(bool p_success) : base(p_success)
        {
        }

        public override string ToString()
        {
            return string.Format("(PartyLeaveResponse Base={0})", base.ToString());
        }
    }

    public class PartyNotReadyResponse : PartyResponse
    {
        public PartyNotReadyResponse()
        {
        }

        public PartyNotReadyResponse(bool p_success) : base(p_success)
        {
        }

        public override string ToString()
        {
            return string.Format("(PartyNotReadyResponse Base={0})", base.ToString());
        }
    }

    public class PartyReadyResponse : PartyResponse
    {
        public PartyReadyResponse()
        {
        }

        public PartyReadyResponse(bool p_success) : base(p_success)
        {
        }

        public override string ToString()
        {
            return string.Format("(PartyReadyResponse Base={0})", base.ToString());
        }
    }

    /// <summary>
    /// Carries the rejected party's key. DispatchRejectResponse matches this key against the
    /// pending invites and removes that entry; a key that matches no invite still raises
    /// OnRejectResponse.
    /// </summary>
    public class PartyRejectResponse : PartyResponse
    {
        public PartyRejectResponse()
        {
            PartyGukey = null;
        }

        public PartyRejectResponse(bool p_success, string p_partyGukey) : base(p_success)
        {
            PartyGukey = p_partyGukey;
        }

        public string PartyGukey
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return string.Format("(PartyRejectResponse Base={0}, PartyGukey={1})", base.ToString(), PartyGukey);
        }
    }

    /// <summary>
    /// Base result type. HandleResponse tests only for subclasses, so a plain PartyResponse falls
    /// through to the unhandled-type warning.
    /// </summary>
    public class PartyResponse
    {
        public PartyResponse()
        {
            // Defaults to failure, so a response built without arguments never triggers the state
            // changes that are guarded by Success.
            Success = false;
        }

        public PartyResponse(bool p_success)
        {
            Success = p_success;
        }

        public bool Success
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return string.Format("(PartyResponse Success={0})", Success);
        }
    }

    public class PartyStartResponse : PartyResponse
    {
        public PartyStartResponse()
        {
        }

        public PartyStartResponse(bool p_success) : base(p_success)
        {
        }

        public override string ToString()
        {
            return string.Format("(PartyStartResponse Base={0})", base.ToString());
        }
    }

    public class PartyUpdateInfoResponse : PartyResponse
    {
        public PartyUpdateInfoResponse()
        {
        }

        public PartyUpdateInfoResponse(bool p_success) : base(p_success)
        {
        }

        public override string ToString()
        {
            return string.Format("(PartyUpdateInfoResponse Base={0})", base.ToString());
        }
    }
}

using UnityEngine;
using System.Text.RegularExpressions;
using Branevia.Integration.Rumble;

/// <summary>
/// Player alias controller.
/// </summary>
public class PlayerAliasController : BallisticScreenController
{
    /// <summary>
    /// All the available validity options
    /// </summary>
    public enum AliasValidity
    {
        None,
        Invalid,
        TooLong,
        TooShort,
        ContainsSpace,
        MoreThan3EqualCharsInARow,
        ContainsSpecialSymbol,
        Offensive,
        StartsWithNumber,
        Valid,
        AlreadyInUse,
    }

    /// <summary>
    /// Reserved words that cannot be used in a nickname.
    /// </summary>
    private static string[] m_reservedWords = new[]
    {
        "branevia", "rumble", "ballistic"
    };

    /// <summary>
    /// Minimum nickname length.
    /// </summary>
    private const int MIN_NICKNAME_LENGTH = 3;

    /// <summary>
    /// Max nickname length.
    /// </summary>
    private const int MAX_NICKNAME_LENGTH = 12;

    /// <summary>
    /// Invalid nickname that starts with some number
    /// </summary>
    private const string STARTS_WITH_NUMBER_EXPRESSION = "^[0-9]+";

    /// <summary>
    /// Invalid nickname that contains more than 3 equal chars in a row
    /// </summary>
    private const string REPEATED_CHARS_EXPRESSION = @"([\x20-\x7E\p{Sc}])\1\1\1";

    /// <summary>
    /// Ascii expression
    /// </summary>
    private const string ASCII_EXPRESSION = "^[A-Za-z][A-Za-z0-9-_\\.]+$";

    /// <summary>
    /// Russian expression
    /// </summary>
    private const string RUSSIAN_EXPRESSION = "^[а-яА-ЯёЁ][а-яА-ЯёЁ0-9-_\\.]+$";

    /// <summary>
    /// Invalid nickname with profanity.
    /// </summary>
    private const string PROFANITY_EXPRESSION = @"((?i)(ahole|anus|as+h[o0]le?s?|\\bas{2,}\\b|\\b(.\\B)*as{2,}\\b|\\bbas+t[ae]rds?|\\bb[i1](a)?[\\+t]che?s?|blow job|but+hole|but+wipe|\\bc[o0]c?ks?|carpet munche?r?|\\bcawks?|\\bclit\\b|\\bcu?nts?z?\\b|[expletive]-?sucker|[ck]rap|\\b[ck]ums?\\b|d[4a]mn(ed|nit|it)?|\\bdic?k|dild[o0]s?|\\bdyke\\b|\\benema\\b|((p\\s*h)|f)\\s*u(\\s*[ck])+(\\s*e?\\s*r\\s*s?)?(\\s*i\\s*n\\s*g)?|\\bfag+(et)?(ot)?(it)?s?z?\\b|fudge packer|g[o0][o0]k|\\bg(he|a|e)ys?z?|god-?\\[expletive\\]|w?h[oa0][oa0]r|\\bhe[l1]{2,}\\b|jack-?off|jerk-?off|ji[sz]im|ji[sz]+|\\blesb(ian|o)|sc?h[i1y]ts?z?e?|moth*\\[expletive\\]|n[i1]?g+e?u?o?i?r|pec?k+er|pe+n[ui1]+s+|\\bpol+ac?k?\\b|\\bpr[i1]c?k?\\b|\\bp[uo][sz]+[ie]y\\b|que+rs?z?\\b|re[ck]+tum|retard\\b|s[ck]ank|sc?hlong|\\bsemen\\b|\\btits?\\b|\\bturd\\b|\\bva[1jgi]+na\\b|vul+va|\\bw[o0]p\\b|wh[o0]+re?s?z?|fatass|s.o.b|nutsack|scrotum|b[0o]{2,}bs?|butt-?pirate|\\bcock\\b|\\bpiss(.\\B)*|wank(.\\B)*|3-way|anal|anal sex|anus|ass|asshole|ass-hole|bastard|beatoff|beat off|bestiality|bitch|bj|blowjob|bondage|boner|boob|breast|bukkake|bullshit|butt fuck|butthole|butt sex|cameljockey|camel jockey|chink|circlejerk|circle jerk|clit|cock|condom|coolie|coon|coot|cornhole|crazy sex|cum|cunnilingus|cunt|dago|deep throat|deep-throat|deepthroating|dick|dickhead|dickwad|dike|dildo|doggie-?style|doggy-?style|dog-?style|douche bag|dp|dyke|eatme|eat me|erection|erotic|explicit|fag|faggot|fellatic|fellatio|fetish|fingered|fingering|fisting|fist party|fleshflute|flesh flute|flesh popsicle|fleshpopsicle|footjob|fornicate|fuc|fuck|fucking|fudgepacking|fuk|gangbang|gang bang|genital|genitalia|getlaid|get laid|glory hole|gob the knob|gobtheknob|golden shower|goldenshower|gook|gringo|hairpie|handjob|hard-on|hardon|hentai|homo|honkey|hooker|horny|hustler|incest|inseminate|jack off|jackoff|jerkoff|jerk off|jewboy|jiggaboo|jizz|kike|lesbo|limey|manload|manloaf|masturbate|masturbation|milf|molest|muff dive|muffdive|muffdiver|muff diver|nigger|nigga|niggaz|nipple|nude|nudity|nutsack|oily-bj|oral sex|orgasm|orgie|orgy|outdoor sex|paki|panface|panties|pedophil|pedophile|penetrate|penis|poontang|porn|porking|pubic|pussy|pussies|queef|queer|raghead|rape|rimjob|rimming|ruby red bag|rubyredbag|schlong|scrotum|semen|sex|sexually explicit|shemale|shit|sit on my face|sixty-nine|sixtynine|slag|slant|slut|sodomize|spank the monkey|spankthemonkey|spearchucker|sperm|spic|spooge|squirts|teabagging|testicles|threesome|three-way|tit|tits|topless|twat|twink|uncircumcised|urination|vagina|vibrator|voyeur|wanking|wetback|whackoff|whack off|whip it out|whipitout|whiteswallow|white swallows|whore|wop|\\bwh?op(.\\B)*))";

    protected PlayerAliasView m_view
    {
        get
        {
            return base.m_view as PlayerAliasView;
        }
    }

    /// <summary>
    /// Path of the view this controller opens.
    /// </summary>
    protected override string Path { get { return OnBoardingUI.ViewPath.AliasView; } }

    /// <summary>
    /// The current nickname.
    /// </summary>
    private string m_currentNickname;

    /// <summary>
    /// Is the current nickname valid?
    /// </summary>
    private bool m_isValid;

    /// <summary>
    /// Is it processing the nickname change?
    /// </summary>
    private bool m_processingNicknameChange;

    /// <summary>
    /// Shows the view.
    /// </summary>
    public override void OnViewEnabled()
    {
        base.OnViewEnabled();

        // Clears the busy flag every time the view opens, so an earlier request cannot block
        // acceptance.
        m_processingNicknameChange = false;
        m_view.SetCurrentRegion(Singleton<PlatformCanvas>.Instance.RAPI.Localization.CurrentRegion);
    }

    /// <summary>
    /// Unity update loop.
    /// </summary>
    private void Update()
    {
        // Runs every frame while visible. CheckViewNickname revalidates only when the text has
        // changed.
        if (!IsVisible)
        {
            return;
        }

        CheckViewNickname();
    }

    /// <summary>
    /// Changes the player's nickname.
    /// </summary>
    public void AcceptNickname()
    {
        // Ignores repeated presses while a request is pending.
        if (m_processingNicknameChange)
        {
            return;
        }

        m_processingNicknameChange = true;

        if (CheckViewNickname())
		{
		    QCApplication.Instance.UI.Modal.Purchase.DisplayNicknameProcessing();
		    // Subscribes before sending, so a response raised during ChangeNickname is still
		    // handled.
		    Singleton<com.branevia.platform.PlatformManager>.Instance.onNicknameChanged += HandleNicknameChangeEvent;
		    // The name is sent trimmed but in its original case; validation used the lowercased
		    // copy only for some checks.
		    Singleton<com.branevia.platform.PlatformManager>.Instance.ChangeNickname(m_currentNickname.TrimStart().TrimEnd());
		}
		else
		{
		    QCApplication.Instance.UI.Modal.Purchase.HideProcessingModal();
		}
	}

    /// <summary>
    /// Handles the nickname change event.
    /// </summary>
    /// <param name="p_success">Was the request successful?</param>
    private void HandleNicknameChangeEvent(bool p_success)
    {
        // Ignores events when this controller has no request pending.
        if (!m_processingNicknameChange)
        {
            return;
        }

        m_processingNicknameChange = false;
        // Unsubscribes for both outcomes, so each request handles exactly one response.
        Singleton<com.branevia.platform.PlatformManager>.Instance.onNicknameChanged -= HandleNicknameChangeEvent;
        if (p_success)
        {
            // Progress is saved before the modal closes and the queued game proceeds.
            QCApplication.Instance.OnBoarding.NotifyNicknameSet();
            QCApplication.Instance.UI.PlayerInformation.UpdatePlayerInformation();
            QCApplication.Instance.UI.Modal.Purchase.HideProcessingModal();
            QCApplication.Instance.Matchmaking.ProcessNextQueuedGame();
            Hide();
        }
        else
        {
            QCApplication.Instance.UI.Modal.Purchase.HideProcessingModal();
            // Every failure is reported to the player as AlreadyInUse.
            m_view.SetNicknameValidity(AliasValidity.AlreadyInUse);
        }
    }

    /// <summary>
    /// Checks the view's nickname if it's changed.
    /// </summary>
    /// <returns>Is the nickname valid?</returns>
    private bool CheckViewNickname()
    {
        string nickname = m_view.Nickname;

        // The first call always validates, because m_currentNickname starts null.
        if (m_currentNickname == null || !m_currentNickname.Equals(nickname))
        {
            m_currentNickname = nickname;
            AliasValidity validity = ValidateNickname(m_view.Nickname);
            m_isValid = validity == AliasValidity.Valid;

            m_view.SetNicknameValidity(validity);
        }

        return m_isValid;
    }

    /// <summary>
    /// Validate the specified nickname in the parameter.
    /// </summary>
    /// <param name="p_nickname">The nickname to validate.</param>
    /// <returns>The validity status of the nickname.</returns>
    public static AliasValidity ValidateNickname(string p_nickname)
    {
        // Checks run in a fixed order and the first failure decides the result: length, leading
        // digit, spaces, character set, repeated characters, profanity, reserved words.
        var validity = AliasValidity.Invalid;
        // p_nickname must not be null, because ToLower runs before the length check. Length is
        // measured after trimming: "  abc  " counts as 3.
        var nickname = p_nickname.ToLower().TrimStart().TrimEnd();
        if ((validity = CheckLength(nickname)) == AliasValidity.Valid)
        {
            if ((validity = CheckStartsWithNumber(nickname)) == AliasValidity.Valid)
            {
                if ((validity = CheckSpaces(nickname)) == AliasValidity.Valid)
                {
                    // The character-set checks use the untrimmed, original-case input, so
                    // surrounding spaces fail here even though the length check ignored them. The
                    // Russian result replaces the ASCII one, so a name matching neither pattern
                    // reports ContainsSpecialSymbol, and mixing both alphabets fails.
                    if ((validity = CheckAsciiLetters(p_nickname)) != AliasValidity.Valid)
                    {
                        validity = CheckRussianLetters(p_nickname);
                    }

                    if (validity == AliasValidity.Valid)
                    {
                        validity = AliasValidity.Valid;

                        // Four identical printable ASCII or currency characters in a row fail, for
                        // example "aaaa"; "aaa" passes.
                        if ((validity = CheckRepeatedChars(nickname)) == AliasValidity.Valid)
                        {
                            // Any match of PROFANITY_EXPRESSION anywhere in the lowercased name
                            // rejects it as Offensive.
                            if ((validity = CheckProfanity(nickname)) == AliasValidity.Valid)
                            {
                                validity = CheckReservedWords(nickname);
                            }
                        }
                    }
                }
            }
        }

        return validity;
    }

    /// <summary>
    /// Checks the nickname for Russian letters.
    /// </summary>
    /// <param name="p_nickname">The nickname to validate.</param>
    private static AliasValidity CheckRussianLetters(string p_nickname)
    {
        if (!Regex.IsMatch(p_nickname, RUSSIAN_EXPRESSION))
        {
            return AliasValidity.ContainsSpecialSymbol;
        }

        return AliasValidity.Valid;
    }

    /// <summary>
    /// Checks the nickname for reserved words.
    /// </summary>
    /// <param name="p_nickname">The nickname to validate.</param>
    private static AliasValidity CheckReservedWords(string p_nickname)
    {
        for (var i = 0; i < m_reservedWords.Length; i++)
        {
            // A substring match on the lowercased name, so a reserved word inside a longer name
            // also rejects it.
            if (p_nickname.Contains(m_reservedWords[i]))
            {
                return AliasValidity.Invalid;
            }
        }

        return AliasValidity.Valid;
    }

    /// <summary>
    /// Checks the length of the specified nickname in the parameter.
    /// </summary>
    private static AliasValidity CheckLength(string p_nickname)
    {
        // Null or empty input reports TooShort. Both bounds are inclusive, so lengths 3 and 12 are
        // accepted.
        if (string.IsNullOrEmpty(p_nickname) || p_nickname.Length < MIN_NICKNAME_LENGTH)
        {
            return AliasValidity.TooShort;
        }

        if (p_nickname.Length > MAX_NICKNAME_LENGTH)
        {
            return AliasValidity.TooLong;
        }

        return AliasValidity.Valid;
    }

    /// <summary>
    /// Validates the specified nickname in the parameter.
    /// </summary>
    private static AliasValidity CheckRepeatedChars(string p_nickname)
    {
        if (Regex.IsMatch(p_nickname, REPEATED_CHARS_EXPRESSION))
        {
            return AliasValidity.MoreThan3EqualCharsInARow;
        }

        return AliasValidity.Valid;
    }

    /// <summary>
    /// Checks if the specified nickname starts with number.
    /// </summary>
    /// <param name="p_nickname">The specified nickname.</param>
    private static AliasValidity CheckStartsWithNumber(string p_nickname)
    {
        // Only the first character matters: "1abc" fails, "abc1" passes this check.
        if (Regex.IsMatch(p_nickname, STARTS_WITH_NUMBER_EXPRESSION))
        {
            return AliasValidity.StartsWithNumber;
        }

        return AliasValidity.Valid;
    }

    /// <summary>
    /// Checks the specified nickname for spaces.
    /// </summary>
    /// <param name="p_nickname">The specified nickname.</param>
    private static AliasValidity CheckSpaces(string p_nickname)
    {
        // Only the space character is rejected here; other whitespace is left to the character-set
        // checks.
        if (p_nickname.Contains(" "))
        {
            return AliasValidity.ContainsSpace;
        }

        return AliasValidity.Valid;
    }

    /// <summary>
    /// Checks for special symbols in the nickname.
    /// </summary>
    /// <param name="p_nickname">The specified nickname.</param>
    private static AliasValidity CheckAsciiLetters(string p_nickname)
    {
        if (!Regex.IsMatch(p_nickname, ASCII_EXPRESSION))
        {
            return AliasValidity.ContainsSpecialSymbol;
        }

        return AliasValidity.Valid;
    }

    /// <summary>
    /// Checks for profanity in the nickname.
    /// </summary>
    private static AliasValidity CheckProfanity(string p_nickname)
    {
        if (Regex.IsMatch(p_nickname, PROFANITY_EXPRESSION))
        {
            return AliasValidity.Offensive;
        }

        return AliasValidity.Valid;
    }
}

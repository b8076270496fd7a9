/// <summary>
/// Accredit result codes: success is 0, the prompts follow as 1 to 11, and 1000 marks a general
/// error.
/// </summary>
internal enum AccreditError
{
    // Prompts
    ACCREDIT_SUCCESS = 0,
    MAP_ALREADY_ACCREDITED,
    CARD_ALREADY_ACCREDITED,
    ACCREDIT_FULL,
    CARD_FIGHTING_NOT_MATCH,

    OWNER_NOT_ACCREDITED,
    EVENT_NOT_MATCH_POST,
    EVENT_COUNT_NOT_ENOUGH,
    COUNT_REWARD_ALREADY_GOT,
    COUNT_REWARD_NOT_EXIST,
    PRODUCE_NO_EVENT,
    NOT_IN_ACCREDIT_OPEN_TIME,

    // Error
    ACCREDIT_ERROR = 1000
}

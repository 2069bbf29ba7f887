/*
 * Nudge states: NONE is -1, and ACTIVE, WAIT and INACTIVE take 0, 1 and 2.
 */
namespace com.quavilor.tv.NudgeService
{
    enum NUDGE_STATE
    {
        NONE = -1,
        ACTIVE,
        WAIT,
        INACTIVE,
    }
}

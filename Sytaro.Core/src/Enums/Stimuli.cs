/*
 * Stimulus codes with every value set explicitly, 0 to 20 without gaps, so members can be
 * reordered without changing their numbers.
 */
namespace Sytaro.Core.Enums
{
  public enum Stimuli
  {
    /// <summary>
    /// DSC_INVALID_NOT_SET is 0, so a stimulus field that was never assigned holds this member
    /// rather than a real stimulus.
    /// </summary>
    DSC_INVALID_NOT_SET = 0,
    DSC_VCP_NORMAL = 1,
    DSC_VCP_PASS_THROUGH = 2,
    DSC_VCP_LD_ENABLE = 3,
    DSC_VCP_LD_CANCEL = 4,
    DSC_VCP_LD_ENABLE_CANCEL = 5,
    DSC_VCP_PASS_THROUGH_2 = 6,
    DSC_VCP_TOGGLE_2 = 7,
    DSC_VCP_FIRST_IN = 8,
    DSC_INVALID_CARD_PRESENTATION = 9,
    DSC_VALID_CARD_PRESENTATION = 10,
    DSC_MOMENTARY_UNLOCK_TIMER_EXPIRED = 11,
    DSC_UNSECURE_LED_TIMER_EXPIRED = 12,
    DSC_SECURE_LED_TIMER_EXPIRED = 13,
    DSC_DOOR_UNLOCK_SCHEDULE_BEGINS = 14,
    DSC_DOOR_UNLOCK_SCHEDULE_ENDS = 15,
    DSC_TOGGLE_SCHEDULE_ENDS = 16,
    DSC_INTERIOR_BUTTON_ACTIVE = 17,
    DSC_DOOR_HELD_OPEN_DETECT_EXPIRED = 18,
    DSC_MECHANICAL_KEY_ACCESS = 19,
    DSC_PRIVACY_EXIT_LOCK = 20,
  }
}

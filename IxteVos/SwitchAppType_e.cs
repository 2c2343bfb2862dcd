/*
 * Declares three named choices, PRESENT_APP, DEFAULT_APP and IGNORE_SWITCH_APP, numbered 0 to 2.
 */
namespace IxteVos
{
    public enum SwitchAppType_e { PRESENT_APP, DEFAULT_APP, IGNORE_SWITCH_APP }


}

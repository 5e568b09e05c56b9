/*
 * Returns the newest known firmware version as a main and a sub number, chosen by device type and,
 * for ZenroZa, by hardware subtype. It returns true when a version is known; Nova always has one.
 * Any other type or subtype returns false, with both numbers set to zero.
 */
using SGCore;
/* 
 * Used to assert the "latest" firmware version of a device, in order to show warnings on the PC program.
*/
public class SC_FirmwareChecks
{
    public static bool GetLatestFirmware(DeviceType type, string subType, out int fwMain, out int fwSub)
    {
        switch (type)
        {
            default:
                break;
            case DeviceType.ZENROZA:
                // Subtype names are compared ignoring case, so "dk1.3" matches too.
                if (subType.Equals("DK1.3", System.StringComparison.OrdinalIgnoreCase))
                {
                    fwMain = 4;
                    fwSub = 8;
                    return true;
                }
                else if (subType.Equals("DK1.2", System.StringComparison.OrdinalIgnoreCase))
                {
                    fwMain = 4;
                    fwSub = 3;
                    return true;
                }
                else if (subType.Equals("DK1", System.StringComparison.OrdinalIgnoreCase) || subType.Equals("DK1.1", System.StringComparison.OrdinalIgnoreCase))
                {
                    fwMain = 3;
                    fwSub = 6;
                    return true;
                }
                // A ZenroZa subtype not listed above falls through to the zero result.
                break;
            case DeviceType.NOVA:
                fwMain = 1;
                fwSub = 5;
                return true;
        }
        fwMain = 0;
        fwSub = 0;
        return false;
    }
}

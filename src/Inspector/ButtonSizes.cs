/*
 * Preset button sizes; Custom, value 0, goes with the separate CustomSize value on
 * IButtonAttribute.
 */
namespace Scaffold.Inspector {
    public enum ButtonSizes : int {
        Custom = 0,
        Small = 1,
        Medium = 2,
        Large = 3,
        Gigantic = 4
    }
}

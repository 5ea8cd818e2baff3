/*
 * Turns a Rect given as fractions of the screen into pixel coordinates.
 */
using UnityEngine;

using Debug = UnityEngine.Debug;


public static class OnGUIUtils {
    public static Rect ConvertToScreenRect(this Rect _this) {
        // Rect is a struct, so only this copy changes: (0.5, 0.25, 0.5, 0.5) on a 1920x1080 screen
        // returns (960, 270, 960, 540), and the caller's value is left as it was.
        _this.Set(_this.xMin * Screen.width,
            _this.yMin * Screen.height,
            _this.width * Screen.width,
            _this.height * Screen.height);
        return _this;
    }	
}

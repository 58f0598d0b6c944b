/*
 * Holds process-wide static render settings: the device choice defaults to Cuda, the shader
 * conversion defaults to Standard, and the rest are shared values any code can read or change.
 */
using UnityEngine;
using static BRAMENIA.BocsCyclesGlobals;

namespace BRAMENIA
{
    public class BocsCyclesGlobals
    {
        public enum deviceSelect { CPU, Cuda, SLI};
        public static deviceSelect deviceSelected = deviceSelect.Cuda;
        public enum shaderConvert { Standard,Chrome,Shiny };
        public static shaderConvert prefShaderConvert = shaderConvert.Standard;

        public static float chromeRoughness = 0;
        public static Color shinyColor = Color.red;

        /// <summary>
        /// Filters start shown, and debug mode starts off.
        /// </summary>
        public static bool showFilters = true;
        public static bool debugMode = false;
        public static float clearCoat = 0;
        public static float lightStrength = 1;

        
    }
}

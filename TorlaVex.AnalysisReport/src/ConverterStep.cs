/*
 * Builds a step name by joining the conversion type's string form with a suffix picked from a step
 * code.
 */
using System;

namespace TorlaVex.AnalysisReport
{
    public class ConverterStep
    {
        public static string TransStepName(TorlaVex.Tool.Enums.SemConvertType showConvertType, string stepStr) {
            // Any code other than "2" or "3" gets "_select"; a null stepStr throws on Equals.
            string stepResult = "_select";
            if (stepStr.Equals("2")) {
                stepResult = "_start";
            } else if (stepStr.Equals("3")) {
                stepResult = "_finish";
            }
            return showConvertType + stepResult;
        }
    }
}

/*
 * Turns a formula string into expression text in two passes. Cal first replaces "#name" parameter
 * references with values from CalculatorParamDataList. It then replaces each token listed in
 * replaceStrList with the text returned by GetCalculatorStr. Both lists are static and shared by
 * every caller, so they must be filled before Cal runs. The result is returned as a string;
 * nothing here evaluates it.
 */
using System.Collections.Generic;
using System.Linq;

public class CalculatorFunction : Singleton<CalculatorFunction>
{
    /// <summary>
    /// 需替换的string
    /// </summary>
    public static List<string> replaceStrList = new List<string>();
    /// <summary>
    /// 参数的string
    /// </summary>
    public static List<CalculatorParamData> CalculatorParamDataList = new List<CalculatorParamData>();
    /// <summary>
    /// 参数数据
    /// </summary>
    public class CalculatorParamData
    {
        /// <summary>
        /// type sets how value is written in: "float" and "int" go in as they are, "string" is
        /// wrapped in single quotes, and any other type leaves the text unchanged.
        /// </summary>
        public string type;
        public string value;
        public string name;
    }
    /// <summary>
    /// 计算string
    /// </summary>
    /// <params name="text"></params>
    /// <returns></returns>
    public string Cal(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            // Null or empty input returns this message text in place of an expression.
            return "输入为空";
        }
        string str = ConvertParam(text);
        str = FormulaConversion(str);
        return str;
    }

    /// <summary>
    /// 转换参数
    /// </summary>
    /// <params name="str"></params>
    /// <returns></returns>
    public string ConvertParam(string str)
    {
        // Replacement is plain substring matching, longest names first, so a parameter whose name
        // is a prefix of another (e.g. "w" and "width") cannot corrupt "#width".
        foreach (var item in CalculatorParamDataList.OrderByDescending(p => p.name == null ? 0 : p.name.Length))
        {
            // Example: the item {type "string", name "color", value "red"} turns "#color==x" into
            // "'red'==x", while {type "int", name "n", value "3"} turns "#n+1" into "3+1".
            switch (item.type)
            {
                case "float":
                case "int":
                    {
                        str = str.Replace("#" + item.name, item.value);
                        break;
                    }
                case "string":
                    {
                        str = str.Replace("#" + item.name, "'" + item.value + "'");
                        break;
                    }
            }
        }

        return str;
    }

    /// <summary>
    /// 将字符串里面存在的公式，符号替换函数调用的转换形式
    /// </summary>
    /// <params name="str"></params>
    /// <returns></returns>
	public string FormulaConversion(string str)
    {
        // Tokens are replaced as plain substrings, in list order, over the whole string. A short
        // token that occurs inside a longer one, such as "or" inside "#floor", changes the longer
        // one if it comes first in the list.
        for (int i = 0; i < replaceStrList.Count; i++)
        {
            str = str.Replace(replaceStrList[i], GetCalculatorStr(replaceStrList[i]));
        }
        return str;
    }

    /// <summary>
    /// 根据表达式返回函数调用，如#abs返回Mathf.Abs,or返回||
    /// </summary>
    /// <params name="name"></params>
    /// <returns></returns>
	public string GetCalculatorStr(string name)
    {
        // The default is the name itself, so any token not matched below comes back unchanged.
        // Matching is exact and case-sensitive: "and" and "AND" give "&&", "And" stays as it is,
        // and "#sqrt" gives "Mathf.Sqrt".
        string replaceStr = name;
        switch (name)
        {
            // 逻辑运算表达式
            case "AND":
            case "and":
                replaceStr = "&&";
                break;
            case "OR":
            case "or":
                replaceStr = "||";
                break;
                // 数学算术表达式
            case "#abs": replaceStr = "Mathf.Abs"; break;
            case "#sin": replaceStr = "Mathf.Sin"; break;
            case "#cos": replaceStr = "Mathf.Cos"; break;
            case "#tan": replaceStr = "Mathf.Tan"; break;
            case "#asin": replaceStr = "Mathf.Asin"; break;
            case "#acos": replaceStr = "Mathf.Acos"; break;
            case "#atan": replaceStr = "Mathf.Atan"; break;
            case "#ceil": replaceStr = "Mathf.Ceil"; break;
            case "#floor": replaceStr = "Mathf.Floor"; break;
            case "#round": replaceStr = "Mathf.Round"; break;
            case "#min": replaceStr = "Mathf.Min"; break;
            case "#max": replaceStr = "Mathf.Max"; break;
            case "#sqrt": replaceStr = "Mathf.Sqrt"; break;
            case "#toRadians": replaceStr = "&&"; break;
            case "#toDegrees": replaceStr = "&&"; break;
            case "#average": replaceStr = "Mathf.Average"; break;
            case "#mid": replaceStr = "Mathf.Mid"; break;
            // 处理逻辑
            case "#rad": replaceStr = "&&"; break;
            case "#boolAt": replaceStr = "&&"; break;
            // 字符处理
            case "#left": replaceStr = "&&"; break;
            case "#right": replaceStr = "&&"; break;
            case "#strToNum": replaceStr = "&&"; break;
            case "#isValue": replaceStr = "&&"; break;
            // 金额合计
            case "#statusSum": replaceStr = "&&"; break;
            //以下运算表达式没有改变
            case "==":
                break;
            case "!=":
                break;
            case "?:":
                break;
            case "+":
                break;
            case "-":
                break;
            case "*":
                break;
            case "/":
                break;
            case "^":
                break;
            case "%":
                break;
        }
        return replaceStr;
    }
}

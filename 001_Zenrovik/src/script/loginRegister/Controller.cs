using UnityEngine;
using UnityEngine.UI;
namespace script.loginRegister
{
    /// <summary>
    /// Shared state for keyboard navigation between input fields.
    /// </summary>
    public class Controller
    {
        /// <summary>
        /// 上一个输入框
        /// </summary>
        public static GameObject oldObj;

        /// <summary>
        /// 输入框查找顺序
        /// </summary>
        public enum SearchSort
        {
            /// <summary>
            /// 向上查找
            /// </summary>
            up,
            /// <summary>
            /// 向下查找
            /// </summary>
            down,
            /// <summary>
            /// 向右查找
            /// </summary>
            right,
            /// <summary>
            /// 向左查找
            /// </summary>
            left
        }

        /// <summary>
        /// Defaults to searching downward for the next field.
        /// </summary>
        public static SearchSort searchSort = SearchSort.down;

        /// <summary>
        /// 按键返回值
        /// </summary>
        public static Selectable next = null;
    }
}

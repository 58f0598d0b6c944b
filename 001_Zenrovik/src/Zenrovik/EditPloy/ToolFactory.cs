using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Keeps one instance of each tool type. A tool is made on first request, which runs its
    /// OnEnable and so sets up its properties.
    /// </summary>
    public static class ToolFactory
    {
        static Dictionary<Type, BaseTool> tools_ = new Dictionary<Type, BaseTool>();

        /// <summary>
        /// Null for a type that is not a concrete tool.
        /// </summary>
        public static BaseTool FindTool(Type toolType)
        {
            if (toolType == null || toolType.IsAbstract || !typeof(BaseTool).IsAssignableFrom(toolType))
                return null;

            BaseTool tool;
            if (!tools_.TryGetValue(toolType, out tool) || tool == null)
            {
                tool = (BaseTool)ScriptableObject.CreateInstance(toolType);
                tools_[toolType] = tool;
            }
            return tool;
        }
    }
}

/*
 * Keeps a static, growing row of decimal input fields in a UI bar, which a tool fills with label
 * and text pairs. SetText creates fields only when needed, hides the extras, fills the rest, tells
 * the current tool, and focuses the first field. OnEnter joins the texts of the active fields with
 * commas and passes the result to EditPolyEx.OnPropertiesChanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zenrovik.EditPloy
{
    public class InputPair
    {
        public string label = "";
        public string text = "";
        public InputPair(string label, string text)
        {
            this.label = label;
            this.text = text;
        }
    }

    public class UInput
    {
        public static void SetText(params InputPair[] strs)
        {
            // Fields are created once and reused; each new field is placed 130 to the right of the
            // one before, starting at 380, so the third field sits at 640.
            while (inputUtils.Count < strs.Length)
            {
                var inputUtil = new InputUtil();
                inputUtil.SetParent(CommonUtils.SetCanvas().Find("UIComm/FloorTile/m_bottom"), 0.95f);
                inputUtil.InputTransform.sizeDelta = new Vector2(90, 30);
                inputUtil.InputTransform.anchorMin = new Vector2(0, 0.5f);
                inputUtil.InputTransform.anchorMax = new Vector2(0, 0.5f);
                inputUtil.Position = new Vector3(380 + 130 * inputUtils.Count, 0, 0);
                inputUtil.InputField.characterLimit = 0;
                inputUtil.InputField.contentType = InputField.ContentType.DecimalNumber;
                inputUtil.InputField.textComponent.alignment = UnityEngine.TextAnchor.MiddleLeft;
                inputUtils.Add(inputUtil);
            }

            // Extra fields are hidden rather than destroyed, so a later, longer call can show them
            // again.
            if (inputUtils.Count > strs.Length)
            {
                for (int i = strs.Length; i < inputUtils.Count; i++)
                {
                    inputUtils[i].Active = false;
                }
            }

            for (int i = 0; i < strs.Length; i++)
            {
                inputUtils[i].Active = true;
                inputUtils[i].InputText = strs[i].text;
                inputUtils[i].LabelText = strs[i].label;
            }
            EditPolyEx.CurrentTool.OnInputRefresh();
            Switch(0);
        }

        public static void SetActiveAll(bool b)
        {
            for (int i = 0; i < inputUtils.Count; i++)
            {
                inputUtils[i].Active = b;
            }
        }
        public static void OnEnter()
        {
            string str = "";
            for (int i = 0; i < inputUtils.Count; i++)
            {
                if (inputUtils[i].Active)
                {
                    // Active fields with the texts 1 and 2 give the string 1,2.
                    if (i == 0)
                    {
                        str = inputUtils[i].InputText;
                    }
                    else
                    {
                        str = str + "," + inputUtils[i].InputText;
                    }
                }
            }
            EditPolyEx.OnPropertiesChanged(str);
        }

        public static void Switch()
        {
            // Moves focus to the next field and wraps to the first; with no fields created, the
            // modulo throws DivideByZeroException.
            SelectedIndex = (SelectedIndex + 1) % inputUtils.Count;
            inputUtils[SelectedIndex].SelectALL();
        }

        public static int SelectedIndex { get; private set; } = 0;

        public static void Switch(int index)
        {
            // An index past the end wraps around, so index 4 with three fields selects field 1.
            SelectedIndex = index % inputUtils.Count;
            inputUtils[SelectedIndex].SelectALL();
        }

        static List<InputUtil> inputUtils = new List<InputUtil>();

    }
}

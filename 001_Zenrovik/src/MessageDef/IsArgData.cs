using LitJson;

namespace MessageDef
{
    /// <summary>
    /// Brand list data.
    /// </summary>
    public struct IsArgData
    {
        public JsonData arg_jsonData;
    }
}

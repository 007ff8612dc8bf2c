using UnityEngine;

namespace TBL {
    public class Define
    {
        /// <summary>
        /// Resolves to "ScriptTable/", a folder prefix for table assets.
        /// </summary>
        public static string RESOURCES_PATH = "ScriptTable" + "/";
    }
}

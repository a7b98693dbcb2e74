namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        /// <summary>
        /// Destroys the given object, as MaterialFactory.Dispose does with each cached material.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
                Object.Destroy(obj);
        }
    }
}

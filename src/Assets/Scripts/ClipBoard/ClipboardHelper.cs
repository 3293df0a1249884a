using UnityEngine;
using System.Reflection;

public class ClipboardHelper {

#if UNITY_EDITOR || UNITY_STANDALONE_OSX || UNITY_IOS || UNITY_ANDROID
    private static PropertyInfo m_systemCopyBufferProperty = null;

    private static PropertyInfo GetSystemCopyBufferProperty() {
        if (m_systemCopyBufferProperty == null){
            var T = typeof(GUIUtility);
            m_systemCopyBufferProperty = T.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
            if (m_systemCopyBufferProperty == null)
                throw new System.Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
        }
        
        return m_systemCopyBufferProperty;
    }

    public static string clipBoard {
        get {
            PropertyInfo p = GetSystemCopyBufferProperty();
            return (string) p.GetValue(null, null);
            
        }

        set {
            PropertyInfo p = GetSystemCopyBufferProperty();
            p.SetValue(null, value, null);
        }

    }

#endif

}

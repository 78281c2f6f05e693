using UnityEngine;
using System;

//////////////////////////////////////////////////
// EDITOR
//////////////////////////////////////////////////
#if UNITY_EDITOR
using UnityEditor;

[CustomPropertyDrawer(typeof(SSceneField))]
public class SSceneFieldPropertyDrawer : PropertyDrawer
{ 
    public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
    {
        EditorGUI.BeginProperty(position, GUIContent.none, property);
        SerializedProperty sceneAsset = property.FindPropertyRelative("m_SceneAsset");
        SerializedProperty sceneName = property.FindPropertyRelative("m_sceneName");
        SerializedProperty guidName = property.FindPropertyRelative("m_GUID");
        var actual_name =  property.FindPropertyRelative("actual_name");

        position = EditorGUI.PrefixLabel(position, GUIUtility.GetControlID(FocusType.Passive), label);
        if (sceneAsset != null)
        {
            string assetPath = AssetDatabase.GetAssetPath(sceneAsset.objectReferenceValue);

            if (!assetPath.Contains(".unity"))
            {
                EditorGUI.ObjectField(position, sceneAsset, GUIContent.none);
            }

            if(assetPath.Contains(".unity")) 
            {
                sceneAsset.objectReferenceValue = AssetDatabase.LoadAssetAtPath(assetPath, typeof(SceneAsset));
                string[] guids = AssetDatabase.FindAssets("t:scene " + sceneAsset.objectReferenceValue.name);
                
                if(guids.Length > 1)
                {
                    Debug.LogWarning("Multiple scenes with name " + sceneAsset.objectReferenceValue.name + " exits. Assign scene manually through guid.");
                }

                if(guids != null && guids.Length > 0)
                {
                    guidName.stringValue = guids[0];
                }

                sceneName.stringValue = sceneAsset.objectReferenceValue.name;

                EditorGUI.ObjectField(position, sceneAsset, GUIContent.none);
            }       
        }

        GUILayout.BeginHorizontal();
        EditorGUI.LabelField(position, "Scene GUID");
        actual_name.stringValue = EditorGUILayout.DelayedTextField(guidName.stringValue);
        GUILayout.EndHorizontal();
        EditorGUI.EndProperty();
    }
}
#endif

[Serializable]
public class SSceneField
{
    [SerializeField] private UnityEngine.Object m_SceneAsset;
    [SerializeField] private string m_GUID;
    [SerializeField] private string m_sceneName;
    public string name
    {
        get{ return m_sceneName; }
    }

    [SerializeField] private string actual_name;

    public string ActualName
    {
        get{ return actual_name; }
    }
    // makes it work with the existing Unity methods (LoadLevel/LoadScene)
    public static implicit operator string(SSceneField sceneField)
    {
        return sceneField.name;
    }
}

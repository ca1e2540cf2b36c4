// Stands in for Facebook.Unity.Example.MenuBase, the Facebook SDK example screens' base class that
// Pay.cs derives from: a MonoBehaviour whose OnGUI calls GetGui(), with IMGUI helpers
// (LabelAndTextField, Button) and HandleResult, which logs the result of an SDK call.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        protected abstract void GetGui();

        void OnGUI()
        {
            GetGui();
        }

        protected void LabelAndTextField(string label, ref string text)
        {
            GUILayout.Label(label);
            text = GUILayout.TextField(text);
        }

        protected bool Button(string label) => GUILayout.Button(label);

        protected void HandleResult(IResult result)
        {
            if (result == null)
                Debug.Log("Null Response");
            else if (!string.IsNullOrEmpty(result.Error))
                Debug.Log("Error Response:\n" + result.Error);
            else
                Debug.Log("Success Response:\n" + result.RawResult);
        }
    }
}

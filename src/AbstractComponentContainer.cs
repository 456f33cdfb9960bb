/*
 * Checks that every public field of a derived container is non-null, recursing into fields that
 * are themselves containers; the overload logs an error naming the GameObject of the calling
 * behaviour.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class AbstractComponentContainer {
    /// <summary>
    /// Are All Member inited insede .
    /// </summary>
    /// <returns>true if all field not null.</returns>
    public bool CheckMembers() {
        System.Type type = GetType();
        // GetFields with no binding flags returns only public fields, so private fields are never
        // checked; the first null field or failing nested container ends the scan with false.
        List<FieldInfo> fields = new List<FieldInfo>(type.GetFields());

        foreach (FieldInfo info in fields) {
            if (info.GetValue(this) == null) {
                return false;
            }

            if (info.FieldType.IsSubclassOf(typeof(AbstractComponentContainer))) {
                if (!(info.GetValue(this) as AbstractComponentContainer).CheckMembers()) {
                    return false;
                }
            }
        }

        return true;
    }

    public void CheckMembers(MonoBehaviour _monoEx) {
        if (!CheckMembers()) {
            Debug.LogError("Not All Comps Initialized in " + _monoEx.gameObject.name);
        }
    }
}

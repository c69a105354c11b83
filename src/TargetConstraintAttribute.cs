/*
 * Unity property attribute that keeps the Type passed to its constructor.
 */
using UnityEngine;

public class TargetConstraintAttribute : PropertyAttribute {
    public System.Type targetType;

    public TargetConstraintAttribute(System.Type targetType) {
        this.targetType = targetType;
    }
}

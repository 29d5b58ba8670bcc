/*
 * Field-only Unity PropertyAttribute that stores one Type, TargetType, for an editor drawer to
 * read.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class PopupFromClassConstsAttribute : PropertyAttribute
{
    public readonly Type TargetType;

    public PopupFromClassConstsAttribute(Type targetType)
    {
        TargetType = targetType;
    }
}

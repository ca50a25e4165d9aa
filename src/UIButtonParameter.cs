/*
 * Component holding an untyped value and a Type, both null until assigned.
 */
using UnityEngine;
using DrariLia;
using System;

public class UIButtonParameter : CEIBehaviour
{
    public object value = null;
    public Type type = null;
}

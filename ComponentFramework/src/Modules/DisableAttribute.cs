/*
 * Core skips creating or registering any Service subclass marked with this attribute.
 */
using System;

namespace ComponentFramework.Modules
{
    [AttributeUsage(System.AttributeTargets.Class)]
    public class DisableAttribute : Attribute
    {
    }
}

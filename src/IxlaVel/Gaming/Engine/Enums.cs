/*
 * Collects shared engine constants and small value types. It holds a table of fixed integer layer
 * indices, several enums whose members take values from zero in declaration order unless set, and
 * one plain struct that pairs a measured speed with its class.
 */
using System;

namespace IxlaVel.Gaming.Engine
{
    [Serializable]
    public static class Layers
    {
        /// <summary>
        /// Indices run from 0 to 7, then jump to 26 through 31, so the values 8 to 25 have no name
        /// here.
        /// </summary>
        public const int DEFAULT = 0;
        public const int TRANSPARANT_FX = 1;
        public const int IGNORE_RAY_CAST = 2;
        public const int RESEVERD1 = 3;
        public const int WATER = 4;
        public const int RESEVERD2 = 5;
        public const int RESEVERD3 = 6;
        public const int RESEVERD4 = 7;
        public const int TWO_D_MAP_OBJECT = 26;
        public const int THREE_D_OBJECT = 27;
        public const int TWO_D_OBJECT = 28;
        public const int MESSAGAE_BOX = 29;
        public const int SHARING = 30;
        public const int PROFILE_UI = 31;
    }
    [Serializable]
    public enum PauseEffect
    {
        /// <summary>
        /// None is 0, so an unset PauseEffect field means neither pause nor unpause.
        /// </summary>
        None,
        Pause,
        Unpause
    }
    public enum AnimationType
    {
        Step,
        Smooth
    }
    [Serializable]
    public enum ButtonType
    {
        Ray,
        Rect
    }
    [Serializable]
    public enum MenuExecutation
    {
        SelectionTap,
        PitPoint,
        Both
    }
    [Serializable]
    public enum MessageBoxStyle
    {
        YesNo,
        Ok,
        OkCancel,
        YesOkNo
    }
    [Serializable]
    public enum MessageBoxType
    {
        Information,
        Warning,
        Error
    }
    [Serializable]
    public enum MessageResult
    {
        /// <summary>
        /// Yes is 0, so default(MessageResult) is Yes.
        /// </summary>
        Yes,
        No,
        Ok,
        Cancel
    }
    [Serializable]
    public enum RotationDirection
    {
        None,
        Left,
        Right
    }
    [Serializable]
    public enum SerializationType
    {
        XML,
        Binary,
        Json
    }
    
    public enum SettingMode
    {
        Addition,
        Subtraction
    }
    public enum SettingOption
    {
        None,
        /// <summary>
        /// Scale is 3, so no member has the value 2. Casting 2 to this enum still succeeds but
        /// gives an unnamed value.
        /// </summary>
        Position=1,
        Scale=3
    }
    /// <summary>
    /// Members take the values 0 to 12 in declaration order, so numeric comparisons between classes
    /// follow this list.
    /// </summary>
    public enum SpeedClass
    {
        NoInternet,     // no connection is available
        GSM,
        GPRS_G,
        EDGE_2G,
        UTMS_3G,
        HSPA,
        HSPA_P_R6,
        HSPA_P_R7,
        HSPA_P_R8,
        HSPA_P_R9,
        HSPA_P_R10,
        LTE_4G,
        LTE_A_4GA,
    }
    /// <summary>
    /// A default instance has Speed 0 and Class NoInternet, because both fields start at zero.
    /// </summary>
    public struct SpeedCheckResult
    {
        public double Speed;
        public SpeedClass Class;
    }

}

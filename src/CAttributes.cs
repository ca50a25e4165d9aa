/*
 * Declares attributes that tag fields and properties, and a few also classes, with inspector
 * behaviour. Each implements one or more hook interfaces whose methods receive an
 * AttributeVariable: naming, tooltips, visibility, error checks, initialization, and drawing
 * before, after or in place of the member. Most of the logic sits in the predicates. IsReplace
 * decides whether a replacement drawer applies, and IsVisible either compares a sibling member or
 * calls a sibling method, reached through a "../" path. IsError validates the value, and the clamp
 * attributes also write a corrected value back while drawing. CEIBehaviour and CEIPreference, at
 * the end, are empty base classes.
 */
using UnityEngine;

#region DictionaryList Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class DictionaryListAttribute : System.Attribute, IAttributeReplaceDrawing
{
    public DictionaryListAttribute()
    {
    }

    /// <summary>
    /// Accepts every variable, so the replacement drawing applies to whatever member carries this
    /// attribute.
    /// </summary>
    public bool IsReplace( AttributeVariable variable )
    {
        return true;
    }

    public void DrawReplace( AttributeVariable variable )
    {
    }
}
#endregion

#region DisplayName Attribute
/// <summary>
/// Supplies one fixed name for the tagged class or member; IsElement is false, which sets it apart
/// from DisplayNameElementAttribute below.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class DisplayNameAttribute : System.Attribute, IAttributeName
{
    public string name = string.Empty;

    public DisplayNameAttribute( string name )
    {
        this.name = name;
    }

    public bool IsElement
    {
        get
        {
            return false;
        }
    }

    public string GetName( AttributeVariable variable )
    {
        return name;
    }
}
#endregion

#region DisplayNameElement Attribute
/// <summary>
/// Builds a label for one collection element from a template in which every "%d" becomes the
/// element's index.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class DisplayNameElementAttribute : System.Attribute, IAttributeName
{
    public string name = string.Empty;
    public bool increment = false;

    public DisplayNameElementAttribute( string name, bool increment = false )
    {
        this.name      = name;
        this.increment = increment;
    }

    public bool IsElement
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// variable.name must hold an integer, or int.Parse throws FormatException. Example: name "Slot
    /// %d", increment true, variable.name "0" gives "Slot 1"; with increment false it gives "Slot
    /// 0". A template without "%d" comes back unchanged.
    /// </summary>
    public string GetName( AttributeVariable variable )
    {
        int elementIndex = int.Parse( variable.name );
        if( increment )
            ++elementIndex;

        return name.Replace( "%d", elementIndex.ToString() );
    }
}
#endregion

#region DragAndDrop Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class DragAndDropAttribute : System.Attribute, IAttributeReplaceDrawing
{
    public enum GetType
    {
        Name,
        FilePath
    }
    GetType getType = GetType.Name;


    /// <summary>
    /// Both stay empty unless the three-argument constructor supplies them.
    /// </summary>
    string cutPath      = string.Empty;
    string cutExtention = string.Empty;

    public DragAndDropAttribute( GetType type )
    {
        getType = type;

        cutPath      = string.Empty;
        cutExtention = string.Empty;
    }

    public DragAndDropAttribute( GetType type, string path, string extention )
    {
        getType = type;

        cutPath      = path;
        cutExtention = extention;
    }

    public bool IsReplace( AttributeVariable variable )
    {
        return true;
    }

    public void DrawReplace( AttributeVariable variable )
    {
    }
}
#endregion

#region DrawBoolList Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class DrawBoolListAttribute : System.Attribute, IAttributeReplaceDrawing
{
    public string[] stringList;

    public DrawBoolListAttribute( string trueString, string falseString )
    {
        // Index 0 holds the label for true and index 1 the label for false.
        stringList = new string[] { trueString, falseString };
    }

    /// <summary>
    /// Applies only when variable.isGeneric is false; otherwise the default drawing is kept.
    /// </summary>
    public bool IsReplace( AttributeVariable variable )
    {
        return !variable.isGeneric;
    }

    public void DrawReplace( AttributeVariable variable )
    {
    }
}
#endregion

#region DrawEnumMask Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class DrawEnumMaskAttribute : System.Attribute, IAttributeReplaceDrawing
{
    public System.Type   classType;
    public string        memberName;
    public string[]      extendItems;

    /// <summary>
    /// classType and memberName stay null. With no extra items, params yields an empty array, so
    /// extendItems is null only if null is passed explicitly.
    /// </summary>
    public DrawEnumMaskAttribute( params string[] extendItems )
    {
        this.classType  = null;
        this.memberName = null;
        this.extendItems    = extendItems;
    }

    public DrawEnumMaskAttribute( System.Type classType, string memberName, params string[] extendItems )
    {
        this.classType  = classType;
        this.memberName = memberName;
        this.extendItems    = extendItems;
    }

    public bool IsReplace( AttributeVariable variable )
    {
        return !variable.isGeneric;
    }

    public void DrawReplace( AttributeVariable variable )
    {
    }
}
#endregion

#region DrawSeparator Attribute
/// <summary>
/// AllowMultiple lets several separators stack on one member; bold defaults to false.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property, AllowMultiple = true)]
public class DrawSeparatorAttribute : System.Attribute, IAttributeBeforeDrawing
{
    public bool bold;
    public DrawSeparatorAttribute( bool bold = false )
    {
        this.bold = bold;
    }

    public void DrawBefore( AttributeVariable variable )
    {
    }
}
#endregion

#region DrawHeader Attribute
/// <summary>
/// AllowMultiple lets several headers stack on one member.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property, AllowMultiple = true)]
public class DrawHeaderAttribute : System.Attribute, IAttributeBeforeDrawing
{
    public string text = string.Empty;

    public DrawHeaderAttribute( string text )
    {
        this.text = text;
    }

    public void DrawBefore( AttributeVariable variable )
    {
    }
}
#endregion

#region DrawStringList Attribute
/// <summary>
/// Same fields and constructor rules as DrawEnumMaskAttribute: the params-only form leaves
/// classType and memberName null.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class DrawStringListAttribute : System.Attribute, IAttributeReplaceDrawing
{
    public System.Type   classType;
    public string        memberName;
    public string[]      extendItems;

    public DrawStringListAttribute( params string[] extendItems )
    {
        this.classType   = null;
        this.memberName  = null;
        this.extendItems = extendItems;
    }

    public DrawStringListAttribute( System.Type classType, string memberName, params string[] extendItems )
    {
        this.classType  = classType;
        this.memberName = memberName;
        this.extendItems    = extendItems;
    }

    public bool IsReplace( AttributeVariable variable )
    {
        return !variable.isGeneric;
    }

    public void DrawReplace( AttributeVariable variable )
    {
    }
}
#endregion

#region DrawLayer Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class DrawLayerAttribute : System.Attribute, IAttributeReplaceDrawing
{
    public DrawLayerAttribute()
    {
    }

    /// <summary>
    /// Unlike the list drawers above, this accepts generic variables too; DrawTagAttribute below
    /// behaves the same way.
    /// </summary>
    public bool IsReplace( AttributeVariable variable )
    {
        return true;
    }

    public void DrawReplace( AttributeVariable variable )
    {
    }
}
#endregion

#region DrawTag Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class DrawTagAttribute : System.Attribute, IAttributeReplaceDrawing
{
    public DrawTagAttribute()
    {
    }

    public bool IsReplace( AttributeVariable variable )
    {
        return true;
    }

    public void DrawReplace( AttributeVariable variable )
    {
    }
}
#endregion

#region DrawVector2i Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class DrawVector2iAttribute : System.Attribute, IAttributeReplaceDrawing
{
    public enum DrawType
    {
        Position,
        Size
    }

    public DrawType  drawType;
    /// <summary>
    /// Null unless the (x, y) constructor ran, so Vector2i is a reference type here and must be
    /// null-checked before use.
    /// </summary>
    public Vector2i  overrideVector2i;

    public DrawVector2iAttribute( DrawType drawType = DrawType.Position )
    {
        this.drawType   = drawType;

        overrideVector2i = null;
    }

    public DrawVector2iAttribute( int x, int y, DrawType drawType = DrawType.Position )
    {
        this.drawType = drawType;

        overrideVector2i = new Vector2i(x, y);
    }

    public bool IsReplace( AttributeVariable variable )
    {
        return true;
    }

    public void DrawReplace( AttributeVariable variable )
    {
    }

    /// <summary>
    /// Returns a new Vector2i holding x and y.
    /// </summary>
    public Vector2i Draw( int x, int y, GUIContent content )
    {
        Vector2i returnValue = new Vector2i( x, y );

        return returnValue;
    }
}
#endregion

#region EndGroup Attribute
/// <summary>
/// Implements no hook interface, so it works only as a marker for code that looks for it.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class EndGroupAttribute : System.Attribute
{
    public EndGroupAttribute()
    {
    }
}
#endregion

#region HashListKey Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class HashListKeyAttribute : System.Attribute, IAttributeInitialize
{
    public bool enable = true;

    /// <summary>
    /// enable defaults to true.
    /// </summary>
    public HashListKeyAttribute( bool enable = true )
    {
        this.enable = enable;
    }

    public void Initialize( AttributeVariable variable )
    {
    }
}
#endregion

#region Tooltip Attribute

[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class TooltipAttribute : System.Attribute, IAttributeTooltip
{
    public string tooltip = string.Empty;

    public TooltipAttribute( string tooltip )
    {
        this.tooltip = tooltip;
    }

    /// <summary>
    /// Returns the same text for every variable.
    /// </summary>
    public string GetTooltip( AttributeVariable variable )
    {
        return tooltip;
    }
}
#endregion

#region DisallowNullOrEmpty Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class DisallowNullOrEmptyAttribute : System.Attribute, IAttributeErrorCheck
{
    public DisallowNullOrEmptyAttribute()
    {
    }

    /// <summary>
    /// A string fails when null or empty; any other value fails only when null. So "" is an error,
    /// but a boxed 0 or false passes.
    /// </summary>
    public bool IsError( AttributeVariable variable, bool drawing )
    {
        if( variable.Value is string )
            return string.IsNullOrEmpty( (string)variable.Value );

        return variable.Value == null;
    }
}
#endregion

#region FloatClamp Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class FloatClampAttribute : System.Attribute, IAttributeErrorCheck, IAttributeReplaceDrawing
{
    public float minValue;
    public float maxValue;
    public bool  showSlider;
    /// <summary>
    /// True only from the two-bound constructor; the one-bound form leaves maxValue at 0 and never
    /// reads it.
    /// </summary>
    public bool hasMaxValue;

    public FloatClampAttribute( float minValue )
    {
        this.minValue    = minValue;
        this.maxValue    = 0.0f;
        this.showSlider  = false;
        this.hasMaxValue = false;
    }

    public FloatClampAttribute( float minValue, float maxValue, bool showSlider = false )
    {
        this.minValue    = minValue;
        this.maxValue    = maxValue;
        this.showSlider  = showSlider;
        this.hasMaxValue = true;
    }

    /// <summary>
    /// With drawing true, the value is first written back clamped, so the checks below test the
    /// corrected value. With drawing false nothing changes and out-of-range values are reported.
    /// Example: with bounds 0 to 1 and value 1.5, the result is 1 and false while drawing, but true
    /// otherwise. Value must box a float, since the unboxing casts throw for any other type.
    /// </summary>
    public bool IsError( AttributeVariable variable, bool drawing )
    {
        if( drawing )
        {
            if( hasMaxValue )
                variable.Value = Mathf.Clamp( (float)variable.Value, minValue, maxValue );
            else
                variable.Value = Mathf.Max( (float)variable.Value, minValue );
        }

        if( (float)variable.Value < minValue )
            return true;

        if( hasMaxValue && (float)variable.Value > maxValue )
            return true;

        return false;
    }

    /// <summary>
    /// Replaces the default drawing only for non-generic values with showSlider set. The one-bound
    /// constructor never sets showSlider, so that form never replaces.
    /// </summary>
    public bool IsReplace( AttributeVariable variable )
    {
        return !variable.isGeneric && showSlider;
    }

    public void DrawReplace( AttributeVariable variable )
    {
    }
}
#endregion

#region IntClamp Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class IntClampAttribute : System.Attribute, IAttributeErrorCheck, IAttributeReplaceDrawing
{
    public int minValue;
    public int maxValue;
    public bool showSlider;
    public bool hasMaxValue;

    public IntClampAttribute( int minValue )
    {
        this.minValue    = minValue;
        this.maxValue    = 0;
        this.showSlider  = false;
        this.hasMaxValue = false;
    }

    public IntClampAttribute( int minValue, int maxValue, bool showSlider = false )
    {
        this.minValue    = minValue;
        this.maxValue    = maxValue;
        this.showSlider  = showSlider;
        this.hasMaxValue = true;
    }

    /// <summary>
    /// Same flow as FloatClampAttribute.IsError with ints. While drawing, 12 with bounds 0 to 10 is
    /// stored as 10 and no error is reported. Value must box an int.
    /// </summary>
    public bool IsError( AttributeVariable variable, bool drawing )
    {
        if( drawing )
        {
            if( hasMaxValue )
                variable.Value = Mathf.Clamp( (int)variable.Value, minValue, maxValue );
            else
                variable.Value = Mathf.Max( (int)variable.Value, minValue );
        }

        if( (int)variable.Value < minValue )
            return true;

        if( hasMaxValue && (int)variable.Value > maxValue )
            return true;

        return false;
    }

    public bool IsReplace( AttributeVariable variable )
    {
        return !variable.isGeneric && showSlider;
    }

    public void DrawReplace( AttributeVariable variable )
    {
    }
}
#endregion

#region MaxChars Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class MaxCharsAttribute : System.Attribute, IAttributeAfterDrawing, IAttributeErrorCheck
{
    public int maxChars;

    public MaxCharsAttribute( int maxChars )
    {
        this.maxChars = maxChars;
    }

    /// <summary>
    /// Value must be a non-null string, or the cast and Length throw. Length counts UTF-16 code
    /// units, so with maxChars 3, "abcd" is an error and "abc" is not.
    /// </summary>
    public bool IsError( AttributeVariable variable, bool drawing )
    {
        return ((string)variable.Value).Length > maxChars;
    }

    public void DrawAfter( AttributeVariable variable )
    {
    }
}
#endregion

#region ShowIf Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property, AllowMultiple = true)]
public class ShowIfPropertyAttribute : System.Attribute, IAttributeVisible
{
    public string   fieldName = string.Empty;
    public object[] compareValues;

    public ShowIfPropertyAttribute( string fieldName, params object[] compareValues )
    {
        this.fieldName     = fieldName;
        this.compareValues = compareValues;
    }

    /// <summary>
    /// Shows the member when the sibling named fieldName matches any compare value. A lone null
    /// argument binds to the params array itself, making compareValues null; the member then shows
    /// only while the sibling is null. With no compare values the array is empty, nothing can
    /// match, and the member stays hidden.
    /// </summary>
    public bool IsVisible( AttributeVariable variable, bool drawing )
    {
        AttributeVariable parentVariable = variable.Find( "../" + fieldName );
        object value = parentVariable.Value;

        if( compareValues == null )
        {
            if( value == null )
                return true;
        }
        else
        {
            foreach( object compareValue in compareValues )
            {
                // For enums that IsMask accepts, any shared bit counts as a match, so value A|B
                // matches compareValue B. This test runs before the null checks, and a non-null
                // compareValue that is not an enum makes the cast throw.
                if( EnumMask.IsMask(parentVariable.type) && EnumMask.Contains( (System.Enum)value, (System.Enum)compareValue ) )
                    return true;

                if( value == null )
                {
                    if( compareValue == null )
                        return true;
                }
                else
                {
                    // Boxed Equals needs matching types: an int 1 never equals an enum member
                    // whose value is 1.
                    if( value.Equals( compareValue ) == true )
                        return true;
                }
            }
        }

        return false;
    }
}
#endregion

#region ShowNotIf Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property, AllowMultiple = true)]
public class ShowNotIfPropertyAttribute : System.Attribute, IAttributeVisible
{
    public string   fieldName = string.Empty;
    public object[] compareValues;

    public ShowNotIfPropertyAttribute( string fieldName, params object[] compareValues )
    {
        this.fieldName     = fieldName;
        this.compareValues = compareValues;
    }

    /// <summary>
    /// Mirrors ShowIfPropertyAttribute with the results swapped: any match hides the member, and an
    /// empty compareValues array leaves it always shown.
    /// </summary>
    public bool IsVisible( AttributeVariable variable, bool drawing )
    {
        AttributeVariable parentVariable = variable.Find( "../" + fieldName );
        object value = parentVariable.Value;

        if( compareValues == null )
        {
            if( value == null )
                return false;
        }
        else
        {
            foreach( object compareValue in compareValues )
            {
                if( EnumMask.IsMask(parentVariable.type) && EnumMask.Contains( (System.Enum)value, (System.Enum)compareValue ) )
                    return false;

                if( value == null )
                {
                    if( compareValue == null )
                        return false;
                }
                else
                {
                    if( value.Equals( compareValue ) == true )
                        return false;
                }
            }
        }

        return true;
    }
}
#endregion

#region StringMultiline Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class StringMultilineAttribute : System.Attribute, IAttributeReplaceDrawing
{
    public int lineCount;
    public StringMultilineAttribute( int lineCount = 0 )
    {
        this.lineCount = lineCount;
    }

    /// <summary>
    /// Declines generic variables and negative lineCount; the default of 0 still replaces.
    /// </summary>
    public bool IsReplace( AttributeVariable variable )
    {
        if( variable.isGeneric )
            return false;

        if( lineCount < 0 )
            return false;

        return true;
    }

    public void DrawReplace( AttributeVariable variable )
    {
    }
}
#endregion

#region HidePropertyAttribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class HidePropertyAttribute : System.Attribute, IAttributeVisible
{
    public HidePropertyAttribute(  )
    {
    }

    /// <summary>
    /// Hidden whenever the caller is drawing; callers that pass drawing false still see it as
    /// visible.
    /// </summary>
    public bool IsVisible( AttributeVariable variable, bool drawing )
    {
        return !drawing;
    }
}
#endregion

#region Callback Attribute
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class ErrorCheckCallbackAttribute : System.Attribute, IAttributeErrorCheck
{
    public string functionName = string.Empty;

    public ErrorCheckCallbackAttribute( string functionName )
    {
        this.functionName = functionName;
    }

    /// <summary>
    /// Calls the sibling method named functionName through "../", passing the variable and the
    /// drawing flag, and returns its bool.
    /// </summary>
    public bool IsError( AttributeVariable variable, bool drawing )
    {
        return variable.Invoke<bool>("../" + functionName, new object[] { variable, drawing });
    }
}

[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property, AllowMultiple = true)]
public class ShowIfCallbackAttribute : System.Attribute, IAttributeVisible
{
    public string functionName = string.Empty;
    
    public ShowIfCallbackAttribute( string functionName )
    {
        this.functionName = functionName;
    }

    /// <summary>
    /// Calls the sibling method with no arguments; its bool alone decides visibility, and drawing
    /// is not passed on.
    /// </summary>
    public bool IsVisible( AttributeVariable variable, bool drawing )
    {
        return variable.Invoke<bool>("../" + functionName, new object[0]);
    }
}
#endregion

#region MonoBehaviour Attribute
/// <summary>
/// Empty abstract MonoBehaviour base that DrariLia.CMNBehaviour derives from.
/// </summary>
public abstract class CEIBehaviour : MonoBehaviour
{
    protected CEIBehaviour()
    {
    }
}
#endregion

#region Preference Attribute
public class CEIPreference
{
    public CEIPreference()
    {
    }
}
#endregion

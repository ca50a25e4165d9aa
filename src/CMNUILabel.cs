/// <summary>
/// The project's label widget: an NGUI UILabel used where the inspector names the common one.
/// </summary>
public class CMNUILabel : UILabel
{
}

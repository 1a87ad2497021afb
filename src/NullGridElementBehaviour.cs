/// <summary>
/// Default behaviour installed by GridElement.Create, adding nothing to the base.
/// </summary>
public class NullGridElementBehaviour : GridElementBehaviour
{
    public NullGridElementBehaviour()
    {

    }
}

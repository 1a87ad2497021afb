public partial class BlockDismantler
{
    /// <summary>
    /// Marks extra data that travels with a queued dismantle (e.g. a damage modifier).
    /// </summary>
    public interface IAdditionalInformation
    {
    }
}

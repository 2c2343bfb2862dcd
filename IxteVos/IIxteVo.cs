namespace IxteVos
{
    /// <summary>
    /// Common base of the IxteVos business classes.
    /// </summary>
    public interface IIxteVo
    {
    }
}

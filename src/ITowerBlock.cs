/// <summary>
/// Marks a block that can hold a tower.
/// </summary>
public interface ITowerBlock
{
}

/// <summary>
/// Marks a pooled object; PoolContainer puts one on every object it makes.
/// </summary>
public interface IPoolObject
{
}

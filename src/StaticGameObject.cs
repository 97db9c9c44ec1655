/// <summary>
/// A scene object that lives for the whole game, used to run coroutines for others.
/// </summary>
public class StaticGameObject : MonoSingleton<StaticGameObject>
{
}

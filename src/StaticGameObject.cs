// A scene object that lives for the whole game, used to run coroutines for others.
public class StaticGameObject : MonoSingleton<StaticGameObject>
{
}

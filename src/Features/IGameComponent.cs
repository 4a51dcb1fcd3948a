/*
 * Artemis component with callbacks that receive an Entity when the component is enabled or
 * disabled.
 */
using Artemis;
using Artemis.Interface;

namespace Fenratro.Features
{
    public interface IGameComponent : IComponent
    {
        void OnEnabled(Entity e);

        void OnDisabled(Entity e);
    }
}

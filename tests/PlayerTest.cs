using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Scaffold.Tests
{
    /// <summary>
    /// Base of the tests: each test starts the stand-in player on a fresh persistentDataPath and
    /// quits it afterwards.
    /// </summary>
    public abstract class PlayerTest : IDisposable
    {
        protected readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "scaffold-tests", Guid.NewGuid().ToString("N"));

        protected PlayerTest()
        {
            Player.Start(m_DataPath);
        }

        public virtual void Dispose()
        {
            Player.Quit();
            if (Directory.Exists(m_DataPath))
            {
                Directory.Delete(m_DataPath, true);
            }
        }

        /// <summary>
        /// Creates an object with the components, as a scene holds it.
        /// </summary>
        protected static GameObject Create(string name, params Type[] components) => new GameObject(name, components);

        /// <summary>
        /// Adds a component of a type that is internal to the framework, by its full name.
        /// </summary>
        protected static Component Add(GameObject gameObject, string typeName) => gameObject.AddComponent(typeof(Services).Assembly.GetType(typeName, true));

        protected static void Frames(int count = 1, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
            {
                Player.Frame(deltaTime);
            }
        }

        /// <summary>
        /// Runs a console line and returns what it printed once the frames have run (input runs
        /// in LateUpdate).
        /// </summary>
        protected static string Run(string input, int frames = 1)
        {
            var console = Services.Get<Scaffold.Console.IConsoleManager>();
            console.Clear();
            console.Execute(input);
            Frames(frames);
            return console.Output;
        }

        /// <summary>
        /// Presses a key for one frame and releases it on the next.
        /// </summary>
        protected static void Tap(UnityEngine.InputSystem.Key key)
        {
            Player.Press(key);
            Frames();
            Player.Release(key);
            Frames();
        }
    }
}

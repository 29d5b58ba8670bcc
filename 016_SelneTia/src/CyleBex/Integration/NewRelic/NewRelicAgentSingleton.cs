/*
 * Chooses between the real NewRelic agent and the stub, and between real and stub timers, based on
 * EditorMode. EditorMode returns the constant false, so Instance always builds an Agent and
 * CreateTimer always returns an NRTimer. The agent is created on first access and cached after
 * that.
 */
using SelneTia.CyleBex.Integration.NewRelic.Impl;

namespace SelneTia.CyleBex.Integration.NewRelic
{

    public class NewRelicAgentSingleton
    {
        private static INewRelicAgent _instance;

        public static INewRelicAgent Instance
        {
            get
            {
                // The first read creates the agent, and every later read returns that same cached
                // object.
                if (_instance == null)
                {
                    if (EditorMode)
                    {
                        _instance = new AgentStub();
                    }
                    else
                    {
                        _instance = new Agent();
                    }
                }
                return _instance;
            }
        }

        static bool EditorMode
        {
            get
            {
                return false;
            }
        }

        public static ITimer CreateTimer()
        {
            if (EditorMode)
            {
                return new TimerStub();
            }

            return new NRTimer();
        }

        /// <summary>
        /// Explicitly implements ITimer.Stop by calling Timer's Stop. Because these timers are real
        /// Timer objects, Agent's "as Timer" casts keep them intact.
        /// </summary>
        class NRTimer : Timer, ITimer
        {
            void ITimer.Stop()
            {
                Stop();
            }
        }
    }
}

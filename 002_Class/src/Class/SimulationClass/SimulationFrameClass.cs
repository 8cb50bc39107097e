namespace INMotion2009Project
{
    //One solved frame of the simulation.
    public class SimulationFrameClass
    {
    }
}

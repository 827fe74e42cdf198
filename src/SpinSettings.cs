// the settings of the spins the odds are asked for (kept by the odds service)
public class SpinSettings
{
}

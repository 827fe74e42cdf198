/// <summary>
/// Whether a spin gives one result or a cascade of results.
/// </summary>
public enum SPIN_RESULT_TYPE {
    SINGLE,
    CASCADE
}

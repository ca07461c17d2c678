internal partial class Module1
{
    internal static uint GetDeviceCodeKey(uint device_code)
    {
        // XOR with a fixed constant is its own inverse, so applying this twice returns the
        // original code.
        return device_code ^ 1730350149u;
    }

    internal static void SKPSoftEnableAutoActivation()
    {
        mAutoActivationEnabled = true;
    }
}

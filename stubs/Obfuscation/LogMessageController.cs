// Stand-in for the obfuscator's guard LogMessageController.ManageExceptionThrow: always false.
public static class LogMessageController
{
    public static bool ManageExceptionThrow() => false;
}

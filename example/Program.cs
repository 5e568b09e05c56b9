// The host example: plays Unity's part for SenseCom. Start: dotnet run --project example, then type commands.
public static class Program
{
    public static void Main()
    {
        Host.Run(System.Console.In);
    }
}

// Stand-in for LorriliaService32.exe, the outside 32-bit helper program that Util.RunCmd32
// (src/CashDeskCommon/Lib/Util/Functions.cs) starts with the class and method names as its
// arguments and whose standard output it returns. Built with Mono's mcs (see test.sh / README);
// found in the working directory or PATH. It prints, in the "key:value" lines that end with
// "DIV" which CashDesk reads, the arguments it got, their count and their total length.
using System;

public static class LorriliaService32
{
	public static int Main(string[] args)
	{
		string joined = String.Join(" ", args);
		Console.WriteLine("Arguments:" + joined);
		Console.WriteLine("Count:" + args.Length);
		Console.WriteLine("Length:" + joined.Length);
		Console.WriteLine("DIV");
		return 0;
	}
}

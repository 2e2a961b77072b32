#:project ../src/CPlistManager.csproj
using System;
using Common;

class Example
{
	static void Main(string[] args)
	{
		CPlistManager manager = new CPlistManager();
		if(manager.Open(args[0]) == false){
			Console.WriteLine("cannot open " + args[0]);
			return;
		}
		string[] keys = new string[10];
		for(int i = 1; i < args.Length && i <= 10; i++){
			keys[i - 1] = args[i];
		}
		Console.WriteLine(manager.Search(null, keys[0], keys[1], keys[2], keys[3], keys[4], keys[5], keys[6], keys[7], keys[8], keys[9]));
	}
}

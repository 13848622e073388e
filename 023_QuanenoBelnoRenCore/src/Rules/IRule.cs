namespace Quaneno.BelnoRen.Core.Rules{
	//
	//Api
	//
    public interface IRule 
	{
		//
		//excute.
		//
        bool Excuse();
	}
}

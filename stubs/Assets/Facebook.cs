// Stands in for the Facebook SDK's result types (Facebook.Unity): the game only names them.
namespace Facebook.Unity
{
    public interface IResult { }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}

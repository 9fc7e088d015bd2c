// Stand-in for the SimpleFileBrowser package, which TrackDesigner.cs imports and never calls.
namespace SimpleFileBrowser
{
}

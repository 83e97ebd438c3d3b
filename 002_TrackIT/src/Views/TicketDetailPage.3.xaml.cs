#pragma warning disable CS0109 // Remove unneeded new
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TrackIT.Renderers;
using TrackIT.Views;
namespace TrackIT.Views
{
	[XamlFilePath ("Views\\TicketDetailPage.xaml")]
	public partial class TicketDetailPage : ContentPage
	{
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] ContentPage @this;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] TrackIT.Renderers.ExpandableView ExpandableView;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] StackLayout Header_GI;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] Image GIArrow;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] TrackIT.Renderers.ExpandableView NoteExpandableView;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] StackLayout Header_Note;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] Image NoteArrow;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] TrackIT.Renderers.ExpandableView ChangeExpandableView;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] StackLayout Header_Change;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] Image ChangeArrow;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] TrackIT.Renderers.ExpandableView SolutionExpandableView;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] StackLayout Header_Solution;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] Image SolutionArrow;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] TrackIT.Renderers.ExpandableView PurchaseExpandableView;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] StackLayout Header_Purchase;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] Image PurchaseArrow;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] TrackIT.Renderers.ExpandableView AssignmentExpandableView;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] StackLayout Header_Assignment;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] Image AssignmentArrow;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] TrackIT.Renderers.ExpandableView AttachmentExpandableView;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] StackLayout Header_Attachment;
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] Image AttachmentArrow;

		void __InitComponentRuntime ()
		{
			Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof (TicketDetailPage));
			@this = this.FindByName<ContentPage> ("this");
			ExpandableView = this.FindByName<TrackIT.Renderers.ExpandableView> ("ExpandableView");
			Header_GI = this.FindByName<StackLayout> ("Header_GI");
			GIArrow = this.FindByName<Image> ("GIArrow");
			NoteExpandableView = this.FindByName<TrackIT.Renderers.ExpandableView> ("NoteExpandableView");
			Header_Note = this.FindByName<StackLayout> ("Header_Note");
			NoteArrow = this.FindByName<Image> ("NoteArrow");
			ChangeExpandableView = this.FindByName<TrackIT.Renderers.ExpandableView> ("ChangeExpandableView");
			Header_Change = this.FindByName<StackLayout> ("Header_Change");
			ChangeArrow = this.FindByName<Image> ("ChangeArrow");
			SolutionExpandableView = this.FindByName<TrackIT.Renderers.ExpandableView> ("SolutionExpandableView");
			Header_Solution = this.FindByName<StackLayout> ("Header_Solution");
			SolutionArrow = this.FindByName<Image> ("SolutionArrow");
			PurchaseExpandableView = this.FindByName<TrackIT.Renderers.ExpandableView> ("PurchaseExpandableView");
			Header_Purchase = this.FindByName<StackLayout> ("Header_Purchase");
			PurchaseArrow = this.FindByName<Image> ("PurchaseArrow");
			AssignmentExpandableView = this.FindByName<TrackIT.Renderers.ExpandableView> ("AssignmentExpandableView");
			Header_Assignment = this.FindByName<StackLayout> ("Header_Assignment");
			AssignmentArrow = this.FindByName<Image> ("AssignmentArrow");
			AttachmentExpandableView = this.FindByName<TrackIT.Renderers.ExpandableView> ("AttachmentExpandableView");
			Header_Attachment = this.FindByName<StackLayout> ("Header_Attachment");
			AttachmentArrow = this.FindByName<Image> ("AttachmentArrow");
		}
	}
}

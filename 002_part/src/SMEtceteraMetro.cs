/*
 * Gives the game one static entry point for dialogs, store links, live tile updates and app-level
 * notification delegates. Every method and property here throws NotImplementedException, so calls
 * compile and type-check but fail only when they run. The UpdateTile overloads each fill their
 * missing arguments with null and hand off to a single four-argument method. The tile template
 * enum gives most values two names.
 */
using System;

/// <summary>
/// A static class has no instance state, so every member is reached through the type name, and the
/// nested class is addressed as SMEtceteraMetro.Tiles.
/// </summary>
public static class SMEtceteraMetro
{
	/// <summary>
	/// Takes the subject, body and recipient strings but reads none of them. The call always throws
	/// before any composer could appear, so callers need a try/catch around it.
	/// </summary>
	public static void ShowEmailComposer(string subject, string body, string to, string bcc, string cc)
	{
		// Thrown unconditionally; catching NotImplementedException is how a caller can skip the
		// feature and carry on.
		throw new NotImplementedException("This functionality implemented only for Metro project");
	}

	/// <summary>
	/// Single-button alert. Like every ShowAlert overload here, it throws whatever the arguments,
	/// so no alert is shown and no alert delegate can fire from it.
	/// </summary>
	public static void ShowAlert(string title, string message, string buttonText)
	{
		throw new NotImplementedException("This functionality implemented only for Metro project");
	}

	/// <summary>
	/// Two-button overload that takes ok and cancel labels but no callbacks; it throws on every
	/// call.
	/// </summary>
	public static void ShowAlert(string title, string message, string okButtonText, string cancelButtonText)
	{
		throw new NotImplementedException("This functionality implemented only for Metro project");
	}

	/// <summary>
	/// Overload with a single callback. The body throws first, so the callback passed in is neither
	/// stored nor invoked.
	/// </summary>
	public static void ShowAlert(string title, string message, string buttonText, Action callback)
	{
		throw new NotImplementedException("This functionality implemented only for Metro project");
	}

	/// <summary>
	/// Pairs each button with its own callback, in the order ok label, ok callback, cancel label,
	/// cancel callback. The method throws before using any of them.
	/// </summary>
	public static void ShowAlert(string title, string message, string okButtonText, Action okCallback, string cancelButtonText, Action cancelCallback)
	{
		throw new NotImplementedException("This functionality implemented only for Metro project");
	}

	/// <summary>
	/// Always throws, so no store page opens and nothing is returned to show whether it tried.
	/// </summary>
	public static void OpenAppicationStore()
	{
		throw new NotImplementedException("This functionality implemented only for Metro project");
	}

	/// <summary>
	/// Always throws, whatever the app's state.
	/// </summary>
	public static void OpenApplicationForReview()
	{
		throw new NotImplementedException("This functionality implemented only for Metro project");
	}

    /// <summary>
    /// The getter throws, so even reading this property for logging or string building raises
    /// NotImplementedException. Wrap reads in try/catch if the value is optional.
    /// </summary>
    public static string ApplicationStoreLink
    {
		get
		{
			throw new NotImplementedException("This functionality implemented only for Metro project");
		}
    }

    /// <summary>
    /// Works like ApplicationStoreLink: every read throws, and there is no setter to supply a
    /// value.
    /// </summary>
    public static string ApplicationReviewLink
    {
		get
		{
			throw new NotImplementedException("This functionality implemented only for Metro project");
		}
    }

	/// <summary>
	/// Событие для подписки на паузу или востановление приложения
	/// </summary>
	public static Action<bool> EventApplicationPause;

	/// <summary>
	/// Событие для подписки на ответ Yes(Ok) на вывод-сообщения
	/// </summary>
	public static Action EventAlertOkEvent;
	/// <summary>
	/// Событие для подписки на ответ No(Cancel) на вывод-сообщения
	/// </summary>
	public static Action EventAlertCancelEvent;
	
	/// <summary>
	/// Groups the live tile operations and shares no state with the outer class.
	/// </summary>
	public static class Tiles
	{
		/// <summary>
		/// Most templates appear twice under two names with the same value; for example
		/// TileSquareImage and TileSquare150x150Image are both 0. Such pairs compare equal, a
		/// switch cannot list both as separate cases, and Enum.ToString or Enum.GetName on a shared
		/// value may return either name. Values run without gaps from 0 to 77. The last member has
		/// no initializer, so it takes the previous value plus one: 77 + 1 = 78.
		/// </summary>
		public enum TileTemplateType
		{
			/// <summary>Image</summary>
			TileSquareImage = 0,
			/// <summary>Image</summary>
			TileSquare150x150Image = 0,

			/// <summary>Block</summary>
			TileSquareBlock = 1,
			/// <summary>Block</summary>
			TileSquare150x150Block = 1,

			/// <summary>Text</summary>
			TileSquareText01 = 2,
			/// <summary>Text</summary>
			TileSquare150x150Text01 = 2,
			/// <summary>Text</summary>
			TileSquare150x150Text02 = 3,
			/// <summary>Text</summary>
			TileSquareText02 = 3,
			/// <summary>Text</summary>
			TileSquare150x150Text03 = 4,
			/// <summary>Text</summary>
			TileSquareText03 = 4,
			/// <summary>Text</summary>
			TileSquare150x150Text04 = 5,
			/// <summary>Text</summary>
			TileSquareText04 = 5,

			/// <summary>PeekImageAndText</summary>
			TileSquarePeekImageAndText01 = 6,
			/// <summary>PeekImageAndText</summary>
			TileSquare150x150PeekImageAndText01 = 6,
			/// <summary>PeekImageAndText</summary>
			TileSquarePeekImageAndText02 = 7,
			/// <summary>PeekImageAndText</summary>
			TileSquare150x150PeekImageAndText02 = 7,
			/// <summary>PeekImageAndText</summary>
			TileSquarePeekImageAndText03 = 8,
			/// <summary>PeekImageAndText</summary>
			TileSquare150x150PeekImageAndText03 = 8,
			/// <summary>PeekImageAndText</summary>
			TileSquarePeekImageAndText04 = 9,
			/// <summary>PeekImageAndText</summary>
			TileSquare150x150PeekImageAndText04 = 9,

			/// <summary>Image</summary>
			TileWide310x150Image = 10,
			/// <summary>Image</summary>
			TileWideImage = 10,

			/// <summary>ImageCollection</summary>
			TileWide310x150ImageCollection = 11,
			/// <summary>ImageCollection</summary>
			TileWideImageCollection = 11,

			/// <summary>ImageAndText</summary>
			TileWide310x150ImageAndText01 = 12,
			/// <summary>ImageAndText</summary>
			TileWideImageAndText01 = 12,
			/// <summary>ImageAndText</summary>
			TileWide310x150ImageAndText02 = 13,
			/// <summary>ImageAndText</summary>
			TileWideImageAndText02 = 13,

			/// <summary>Block</summary>
			TileWideBlockAndText01 = 14,
			/// <summary>Block</summary>
			TileWide310x150BlockAndText01 = 14,
			/// <summary>Block</summary>
			TileWideBlockAndText02 = 15,
			/// <summary>Block</summary>
			TileWide310x150BlockAndText02 = 15,

			/// <summary>PeekImageCollection</summary>
			TileWide310x150PeekImageCollection01 = 16,
			/// <summary>PeekImageCollection</summary>
			TileWidePeekImageCollection01 = 16,
			/// <summary>PeekImageCollection</summary>
			TileWidePeekImageCollection02 = 17,
			/// <summary>PeekImageCollection</summary>
			TileWide310x150PeekImageCollection02 = 17,
			/// <summary>PeekImageCollection</summary>
			TileWidePeekImageCollection03 = 18,
			/// <summary>PeekImageCollection</summary>
			TileWide310x150PeekImageCollection03 = 18,
			/// <summary>PeekImageCollection</summary>
			TileWidePeekImageCollection04 = 19,
			/// <summary>PeekImageCollection</summary>
			TileWide310x150PeekImageCollection04 = 19,
			/// <summary>PeekImageCollection</summary>
			TileWide310x150PeekImageCollection05 = 20,
			/// <summary>PeekImageCollection</summary>
			TileWidePeekImageCollection05 = 20,
			/// <summary>PeekImageCollection</summary>
			TileWide310x150PeekImageCollection06 = 21,
			/// <summary>PeekImageCollection</summary>
			TileWidePeekImageCollection06 = 21,

			/// <summary>PeekImageAndText</summary>
			TileWide310x150PeekImageAndText01 = 22,
			/// <summary>PeekImageAndText</summary>
			TileWidePeekImageAndText01 = 22,
			/// <summary>PeekImageAndText</summary>
			TileWide310x150PeekImageAndText02 = 23,
			/// <summary>PeekImageAndText</summary>
			TileWidePeekImageAndText02 = 23,

			/// <summary>PeekImage</summary>
			TileWidePeekImage01 = 24,
			/// <summary>PeekImage</summary>
			TileWide310x150PeekImage01 = 24,
			/// <summary>PeekImage</summary>
			TileWide310x150PeekImage02 = 25,
			/// <summary>PeekImage</summary>
			TileWidePeekImage02 = 25,
			/// <summary>PeekImage</summary>
			TileWidePeekImage03 = 26,
			/// <summary>PeekImage</summary>
			TileWide310x150PeekImage03 = 26,
			/// <summary>PeekImage</summary>
			TileWide310x150PeekImage04 = 27,
			/// <summary>PeekImage</summary>
			TileWidePeekImage04 = 27,
			/// <summary>PeekImage</summary>
			TileWide310x150PeekImage05 = 28,
			/// <summary>PeekImage</summary>
			TileWidePeekImage05 = 28,
			/// <summary>PeekImage</summary>
			TileWide310x150PeekImage06 = 29,
			/// <summary>PeekImage</summary>
			TileWidePeekImage06 = 29,

			/// <summary>SmallImageAndText</summary>
			TileWide310x150SmallImageAndText01 = 30,
			/// <summary>SmallImageAndText</summary>
			TileWideSmallImageAndText01 = 30,
			/// <summary>SmallImageAndText</summary>
			TileWideSmallImageAndText02 = 31,
			/// <summary>SmallImageAndText</summary>
			TileWide310x150SmallImageAndText02 = 31,
			/// <summary>SmallImageAndText</summary>
			TileWide310x150SmallImageAndText03 = 32,
			/// <summary>SmallImageAndText</summary>
			TileWideSmallImageAndText03 = 32,
			/// <summary>SmallImageAndText</summary>
			TileWideSmallImageAndText04 = 33,
			/// <summary>SmallImageAndText</summary>
			TileWide310x150SmallImageAndText04 = 33,
			/// <summary>SmallImageAndText</summary>
			TileWide310x150SmallImageAndText05 = 34,
			/// <summary>SmallImageAndText</summary>
			TileWideSmallImageAndText05 = 34,

			/// <summary>Text</summary>
			TileWide310x150Text01 = 35,
			/// <summary>Text</summary>
			TileWideText01 = 35,
			/// <summary>Text</summary>
			TileWide310x150Text02 = 36,
			/// <summary>Text</summary>
			TileWideText02 = 36,
			/// <summary>Text</summary>
			TileWide310x150Text03 = 37,
			/// <summary>Text</summary>
			TileWideText03 = 37,
			/// <summary>Text</summary>
			TileWide310x150Text04 = 38,
			/// <summary>Text</summary>
			TileWideText04 = 38,
			/// <summary>Text</summary>
			TileWide310x150Text05 = 39,
			/// <summary>Text</summary>
			TileWideText05 = 39,
			/// <summary>Text</summary>
			TileWide310x150Text06 = 40,
			/// <summary>Text</summary>
			TileWideText06 = 40,
			/// <summary>Text</summary>
			TileWide310x150Text07 = 41,
			/// <summary>Text</summary>
			TileWideText07 = 41,
			/// <summary>Text</summary>
			TileWide310x150Text08 = 42,
			/// <summary>Text</summary>
			TileWideText08 = 42,
			/// <summary>Text</summary>
			TileWide310x150Text09 = 43,
			/// <summary>Text</summary>
			TileWideText09 = 43,
			/// <summary>Text</summary>
			TileWide310x150Text10 = 44,
			/// <summary>Text</summary>
			TileWideText10 = 44,
			/// <summary>Text</summary>
			TileWide310x150Text11 = 45,
			/// <summary>Text</summary>
			TileWideText11 = 45,

			//310x310 square tile templates

			/// <summary>BlockAndText</summary>
			TileSquare310x310BlockAndText01 = 46,
			/// <summary>BlockAndText</summary>
			TileSquare310x310BlockAndText02 = 47,

			/// <summary>Image</summary>
			TileSquare310x310Image = 48,

			/// <summary>ImageAndText</summary>
			TileSquare310x310ImageAndText01 = 49,
			/// <summary>ImageAndText</summary>
			TileSquare310x310ImageAndText02 = 50,

			/// <summary>ImageAndTextOverlay</summary>
			TileSquare310x310ImageAndTextOverlay01 = 51,
			/// <summary>ImageAndTextOverlay</summary>
			TileSquare310x310ImageAndTextOverlay02 = 52,
			/// <summary>ImageAndTextOverlay</summary>
			TileSquare310x310ImageAndTextOverlay03 = 53,

			/// <summary>ImageCollectionAndText</summary>
			TileSquare310x310ImageCollectionAndText01 = 54,
			/// <summary>ImageCollectionAndText</summary>
			TileSquare310x310ImageCollectionAndText02 = 55,

			/// <summary>ImageCollection</summary>
			TileSquare310x310ImageCollection = 56,

			/// <summary>SmallImagesAndTextList</summary>
			TileSquare310x310SmallImagesAndTextList01 = 57,
			/// <summary>SmallImagesAndTextList</summary>
			TileSquare310x310SmallImagesAndTextList02 = 58,
			/// <summary>SmallImagesAndTextList</summary>
			TileSquare310x310SmallImagesAndTextList03 = 59,
			/// <summary>SmallImagesAndTextList</summary>
			TileSquare310x310SmallImagesAndTextList04 = 60,

			/// <summary>Text</summary>
			TileSquare310x310Text01 = 61,
			/// <summary>Text</summary>
			TileSquare310x310Text02 = 62,
			/// <summary>Text</summary>
			TileSquare310x310Text03 = 63,
			/// <summary>Text</summary>
			TileSquare310x310Text04 = 64,
			/// <summary>Text</summary>
			TileSquare310x310Text05 = 65,
			/// <summary>Text</summary>
			TileSquare310x310Text06 = 66,
			/// <summary>Text</summary>
			TileSquare310x310Text07 = 67,
			/// <summary>Text</summary>
			TileSquare310x310Text08 = 68,

			/// <summary>TextList</summary>
			TileSquare310x310TextList01 = 69,
			/// <summary>TextList</summary>
			TileSquare310x310TextList02 = 70,
			/// <summary>TextList</summary>
			TileSquare310x310TextList03 = 71,

			/// <summary>Additional Windows 8.1 template: small image and text</summary>
			TileSquare310x310SmallImageAndText01 = 72,

			/// <summary>Additional Windows 8.1 template: additional small image and list item option</summary>
			TileSquare310x310SmallImagesAndTextList05 = 73,

			/// <summary>Additional Windows 8.1 templates: additional text option</summary>
			TileSquare310x310Text09 = 74,

			/// <summary>Badges, for update use <see cref="BadgeUpdateManager"/> with <see cref="BadgeNotification"/> or <see cref="BadgeTemplateType"/></summary>
			TileSquare71x71IconWithBadge = 75,

			/// <summary>Badges, for update use <see cref="BadgeUpdateManager"/> with <see cref="BadgeNotification"/> or <see cref="BadgeTemplateType"/></summary>
			TileSquare150x150IconWithBadge = 76,

			/// <summary>Badges, for update use <see cref="BadgeUpdateManager"/> with <see cref="BadgeNotification"/> or <see cref="BadgeTemplateType"/></summary>
			TileWide310x150IconWithBadgeAndText = 77,

			/// <summary>
			/// Changing the branding of a notification using an image tag
			/// </summary>
			TileSquare71x71Image,
		}

		

		/// <summary>
		/// Для обновления тайла
		/// <code>
		/// string[] text = new string[] { "Hello world #1", "Hello world #2"};
		/// string[] images = new string[] { "ms-appx:///Assets/Logo.scale-320.png"};
		/// DateTimeOffset expirationTime = DateTime.Now + TimeSpan.FromSeconds(3);
		/// SMEtceteraMetro.Tiles.UpdateTile(TileTemplateType.TileSquarePeekImageAndText01, text, images, expirationTime);
		/// </code>
		/// </summary>
		/// <param name="tileTemplateType">Тип тайла</param>
		/// <param name="text">Текст для тайла. В XML виде записывается в text с индексами по порядку</param>
		public static void UpdateTile(TileTemplateType tileTemplateType, string[] text)
		{
			// Passes images as null, so the call goes through the three-argument overload into the
			// four-argument one and throws there.
			UpdateTile(tileTemplateType, text, null);
		}

		/// <summary>
		/// Для обновления тайла
		/// </summary>
		/// <param name="tileTemplateType">Тип тайла</param>
		/// <param name="text">Текст для тайла. В XML виде записывается в text с индексами по порядку</param>
		/// <param name="images">Картинки для тайла. В XML виде записывается в image src с индексами по порядку. Поддерживаемые форматы: jpeg, png, bmp, gif, tiff. Указывайте путь в формате "ms-appx:///images/image.jpg" (в зависимости от пути, images+имя образа), файлы должны находиться в папке со всеми другими сборками. "ms-appx:///" представляет корневой каталог приложения, и кросс-домен расположение не поддерживаются. Дополнительно, они должны быть добавлены в качестве содержимого пакета в проекте приложения. Image dimensions must be less than 150 device-independent pixels wide and high Изображение не должно превышать 150x150 точек</param>
		public static void UpdateTile(TileTemplateType tileTemplateType, string[] text, string[] images)
		{
			// Passes expirationTime as null, so the four-argument overload is where every shorter
			// overload ends up.
			UpdateTile(tileTemplateType, text, images, null);
		}

		/// <summary>
		/// Для обновления тайла
		/// <code>
		/// string[] text = new string[] { "Hello world #1", "Hello world #2"};
		/// string[] images = new string[] { "ms-appx:///Assets/Logo.scale-320.png"};
		/// DateTimeOffset expirationTime = DateTime.Now + TimeSpan.FromSeconds(3);
		/// SMEtceteraMetro.Tiles.UpdateTile(TileTemplateType.TileSquarePeekImageAndText01, text, image, expirationTime);
		/// </code>
		/// </summary>
		/// <param name="tileTemplateType">Тип тайла</param>
		/// <param name="text">Текст для тайла. В XML виде записывается в text с индексами по порядку</param>
		/// <param name="images">Картинки для тайла. В XML виде записывается в image src с индексами по порядку. Поддерживаемые форматы: jpeg, png, bmp, gif, tiff. Указывайте путь в формате "ms-appx:///images/image.jpg" (в зависимости от пути, images+имя образа), файлы должны находиться в папке со всеми другими сборками. "ms-appx:///" представляет корневой каталог приложения, и кросс-домен расположение не поддерживаются. Дополнительно, они должны быть добавлены в качестве содержимого пакета в проекте приложения. Image dimensions must be less than 150 device-independent pixels wide and high Изображение не должно превышать 150x150 точек</param>
		/// <param name="expirationTime">Время на которое действует обновление тайла, по умолчанию это 3 дня с момента обновлений</param>
		public static void UpdateTile(TileTemplateType tileTemplateType, string[] text, string[] images, DateTimeOffset? expirationTime)
		{
			// Every UpdateTile overload arrives here, so all of them throw. No tile content is
			// built and the text and images arrays are never read, so null or empty arrays behave
			// the same as full ones.
			throw new NotImplementedException("This functionality implemented only for Metro project");
		}
	}
}

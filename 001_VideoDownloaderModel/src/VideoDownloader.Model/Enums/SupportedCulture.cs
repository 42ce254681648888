/*
 * Lists the interface cultures, each with its culture tag in a Description. Some tags name only a
 * language, such as "nl". The canonical members run from 0 for en_US to 19 for Unknown.
 */
using System.ComponentModel;

namespace VideoDownloader.Model.Enums
{
	public enum SupportedCulture
	{
		[Description("en-US")]
		en_US,
		[Description("de-DE")]
		de_DE,
		[Description("fr-FR")]
		fr_FR,
		[Description("es-ES")]
		es_ES,
		[Description("ja-JP")]
		ja_JP,
		[Description("ru-RU")]
		ru_RU,
		[Description("el-GR")]
		el_GR,
		[Description("zh-TW")]
		zh_TW,
		[Description("nl")]
		nl_NL,
		[Description("da")]
		da_DK,
		[Description("it")]
		it_IT,
		[Description("cs")]
		cs,
		[Description("hu")]
		hu,
		[Description("pl")]
		pl,
		[Description("pt-BR")]
		pt_BR,
		[Description("sk")]
		sk,
		[Description("uk")]
		uk,
		[Description("vi")]
		vi,
		[Description("zh-CN")]
		zh_CN,
		[Description("Unknown")]
		Unknown,
		/// <summary>
		/// These aliases reuse canonical values, so ToString on such a value may return either
		/// name.
		/// </summary>
		[Description("ja-JP")]
		jp = ja_JP,
		[Description("el-GR")]
		gr = el_GR,
		[Description("pt-BR")]
		br = pt_BR,
		[Description("zh-TW")]
		zhTw = zh_TW,
		/// <summary>
		/// Set to 100 so it stays clear of the sequential range and matches no other member.
		/// </summary>
		[Description("zh-HK")]
		twHk = 100,
		[Description("en-US")]
		sxx = en_US
	}
}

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
		Unknown
	}
}

namespace LantaTec
{
	/**
	 * @class VoiceDataGroup
	 * @brief 読み込んだボイスリストとそのボイスデータ
	 */
	public class VoiceDataGroup
	{
		public SceneVoiceData			voice_data;		// サーバーのボイスデータ(無い時はnull).
		public CommonCharaVoiceList		voice_list;		// 読み込んだボイスリスト.
	}
}

/*
 * The calls a platform bridge of the attribution SDK must provide: pause and resume, enabling,
 * offline mode, starting from a config, event tracking, and device identifiers. The Google ad id
 * comes back through a callback.
 */
using System;

namespace com.adjust.sdk
{
	public interface IAdjust
	{
		bool isEnabled();

		void onPause();

		void onResume();

		void setEnabled(bool enabled);

        void setOfflineMode(bool enabled);

		void start(AdjustConfig adjustConfig);

		void trackEvent(AdjustEvent adjustEvent);

		void setDeviceToken(string deviceToken);

		string getIdfa();

        void setReferrer(string referrer);

        void getGoogleAdId(Action<string> onDeviceIdsRead);
	}
}

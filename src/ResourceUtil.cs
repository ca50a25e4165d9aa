/*
 * Normalises an extension to start with one dot; null or empty gives an empty string.
 */
using System;

public static class ResourceUtil {
	public static string FormatFileExtension(string fileExtension) {
		if (string.IsNullOrEmpty(fileExtension)){
			return String.Empty;
		}
		if(fileExtension.StartsWith(".")){
			return fileExtension;
		}
		return "." + fileExtension;
	}
}

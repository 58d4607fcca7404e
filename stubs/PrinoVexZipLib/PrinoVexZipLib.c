/*
 * Stand-in for PrinoVexZipLib.dll, the native library behind PrinoVex.Zip.ZipFile.uncompress.
 * Built by stubs/Stubs.csproj as libPrinoVexZipLib.so, which Mono finds for that DllImport.
 * Zip entries hold raw deflate data (no zlib header), so it is inflated with Debian's zlib
 * through inflateInit2(-MAX_WBITS). Returns 0 with destLen set to the bytes produced, or a
 * zlib error code.
 */
#define uncompress zlib_uncompress
#include <zlib.h>
#undef uncompress

__attribute__((visibility("default")))
int uncompress(unsigned char *dest, int *destLen, const unsigned char *source, int sourceLen)
{
	z_stream stream = { 0 };
	int result = inflateInit2(&stream, -MAX_WBITS);
	if (result != Z_OK)
		return result;

	stream.next_in = (Bytef *)source;
	stream.avail_in = (uInt)sourceLen;
	stream.next_out = dest;
	stream.avail_out = (uInt)*destLen;

	result = inflate(&stream, Z_FINISH);
	*destLen = (int)stream.total_out;
	inflateEnd(&stream);

	if (result == Z_STREAM_END)
		return Z_OK;
	return result == Z_OK ? Z_BUF_ERROR : result;
}

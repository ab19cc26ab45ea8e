/*
 * Stand-in for the two NFC reader driver DLLs that NfcReadWrite/src/NfcHandle calls, CR95HF.dll
 * and ST25R3911DISCOComm.dll (Windows only), with one ISO 15693 tag lying on the reader. It exports
 * only the functions NfcHandle calls. tests/Tests.csproj builds it as libnfcreader.so and
 * stubs/NfcReadWrite.dll.config maps both DLLs to it under Mono.
 *
 * Settings, read at every call:
 *   NFC_STUB_READER  the readers attached: CR95HF (default), ST25R3911, both (CR95HF,ST25R3911), none
 *   NFC_STUB_TAG     0: no tag on the reader (default 1)
 *   NFC_STUB_CHIP    5A (default, one-byte block address) or 4E (two-byte address, low byte first,
 *                    sent with the protocol extension flag 0x08)
 *   NFC_STUB_FILE    file holding the tag memory, read before and written after each request; a
 *                    missing or empty file is a blank tag. Without it the memory is kept for the process.
 * A blank tag has every byte 0xFF.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* 4-byte blocks of the 4E chip; the 5A chip has the first 256. */
#define BLOCKS 512

static uint8_t kept[BLOCKS * 4];
static int keptBlank = 0;
static uint8_t loaded[BLOCKS * 4];
static const uint8_t uid[8] = { 0x78, 0x56, 0x34, 0x12, 0x00, 0x00, 0x02, 0xE0 };

static int attached(const char *reader)
{
    const char *s = getenv("NFC_STUB_READER");
    return s ? strstr(s, reader) != NULL : strcmp(reader, "CR95HF") == 0;
}

static int chip4E(void)
{
    const char *s = getenv("NFC_STUB_CHIP");
    return s != NULL && strcmp(s, "4E") == 0;
}

static uint8_t *memory(void)
{
    const char *path = getenv("NFC_STUB_FILE");
    FILE *f;
    if (path == NULL)
    {
        if (!keptBlank)
        {
            memset(kept, 0xFF, sizeof kept);
            keptBlank = 1;
        }
        return kept;
    }
    memset(loaded, 0xFF, sizeof loaded);
    f = fopen(path, "rb");
    if (f != NULL)
    {
        fread(loaded, 1, sizeof loaded, f);
        fclose(f);
    }
    return loaded;
}

static void save(const uint8_t *mem)
{
    const char *path = getenv("NFC_STUB_FILE");
    FILE *f = path != NULL ? fopen(path, "wb") : NULL;
    if (f != NULL)
    {
        fwrite(mem, 1, BLOCKS * 4, f);
        fclose(f);
    }
}

/*
 * The tag: takes a request (flags, command, parameters) and writes its reply (flags 00, data)
 * without CRC. Returns the reply length, or -1 when the tag does not answer.
 */
static int tag(const uint8_t *rq, int n, uint8_t *rp)
{
    const char *present = getenv("NFC_STUB_TAG");
    int ext, at, block, count;
    uint8_t *mem;
    if ((present != NULL && strcmp(present, "0") == 0) || n < 2)
    {
        return -1;
    }
    rp[0] = 0x00;
    if (rq[1] == 0x01)          /* inventory: DSFID, UID */
    {
        rp[1] = 0x00;
        memcpy(rp + 2, uid, 8);
        return 10;
    }
    if (rq[1] == 0x2B)          /* get system information: info flags, UID, DSFID, AFI, memory size, IC reference */
    {
        rp[1] = 0x0F;
        memcpy(rp + 2, uid, 8);
        rp[10] = 0x00;
        rp[11] = 0x00;
        rp[12] = 0xFF;
        if (chip4E())
        {
            rp[13] = (BLOCKS - 1) >> 8;
            rp[14] = 0x03;
            rp[15] = 0x4E;
            return 16;
        }
        rp[13] = 0x03;
        rp[14] = 0x5A;
        return 15;
    }
    /* read single block 0x20, write single block 0x21, read multiple blocks 0x23 */
    ext = (rq[0] & 0x08) != 0;
    at = 3 + ext;
    if (ext != chip4E() || n < at)
    {
        return -1;
    }
    block = rq[2] | (ext ? rq[3] << 8 : 0);
    count = rq[1] == 0x23 && n > at ? rq[at] + 1 : 1;
    if (block + count > (ext ? BLOCKS : 256))
    {
        return -1;
    }
    mem = memory();
    if (rq[1] == 0x21 && n >= at + 4)
    {
        memcpy(mem + 4 * block, rq + at, 4);
        save(mem);
        return 1;
    }
    if (rq[1] == 0x20 || (rq[1] == 0x23 && n > at))
    {
        memcpy(rp + 1, mem + 4 * block, 4 * count);
        return 1 + 4 * count;
    }
    return -1;
}

/* The tag's reply followed by its ISO 15693 CRC, low byte first. */
static int answer(const uint8_t *rq, int n, uint8_t *rp)
{
    int len = tag(rq, n, rp);
    uint16_t crc = 0xFFFF;
    int i, k;
    if (len < 0)
    {
        return -1;
    }
    for (i = 0; i < len; i++)
    {
        crc ^= rp[i];
        for (k = 0; k < 8; k++)
        {
            crc = (crc & 1) ? (crc >> 1) ^ 0x8408 : crc >> 1;
        }
    }
    crc = ~crc;
    rp[len] = crc & 0xFF;
    rp[len + 1] = crc >> 8;
    return len + 2;
}

/* CR95HF: 0 is success. */
int32_t CR95HFDLL_USBconnect(void)
{
    return attached("CR95HF") ? 0 : 1;
}

int32_t CR95HFDll_Select(const char *cmd, char *reply)
{
    return attached("CR95HF") ? 0 : 1;
}

/* cmd is the request in hex; reply is 80, length, the tag's reply with CRC, then status 00, in hex. */
int32_t CR95HFDll_SendReceive(const char *cmd, char *reply)
{
    uint8_t rq[300], rp[1100];
    unsigned int v;
    int n, len, i;
    for (n = 0; n < (int)strlen(cmd) / 2 && n < 300; n++)
    {
        sscanf(cmd + 2 * n, "%2x", &v);
        rq[n] = (uint8_t)v;
    }
    if (!attached("CR95HF") || (len = answer(rq, n, rp)) < 0)
    {
        return 1;
    }
    sprintf(reply, "80%02X", len + 1);
    for (i = 0; i < len; i++)
    {
        sprintf(reply + 4 + 2 * i, "%02X", rp[i]);
    }
    strcpy(reply + 4 + 2 * len, "00");
    return 0;
}

/* ST25R3911: a handle of 0 means no reader; calls return ST25R3911ComError codes (0 NoError, 3 IOError, 4 Timeout, 10 OverrunError). */
int32_t GetST25R3911(void)
{
    return attached("ST25R3911") ? 1 : 0;
}

void ReleaseST25R3911(int32_t handle)
{
}

void antennaEnableRFField(int32_t handle, int32_t on)
{
}

int32_t iso15693Initialise(int32_t handle, int32_t use_1_of_256, int32_t fastSTmode)
{
    return attached("ST25R3911") ? 0 : 3;
}

int32_t iso15693Deinit(int32_t handle, int32_t keep_rf_on)
{
    return 0;
}

/* rx gets the tag's reply: flags, data, 2 CRC bytes. */
int32_t iso15693TxRxNBytes(int32_t handle, const uint8_t *tx, uint32_t txSize, uint8_t *rx, uint32_t *rxSize, uint16_t response_wait_time)
{
    uint8_t rp[1100];
    int len;
    if (!attached("ST25R3911"))
    {
        return 3;
    }
    len = answer(tx, (int)txSize, rp);
    if (len < 0)
    {
        return 4;
    }
    if ((uint32_t)len > *rxSize)
    {
        return 10;
    }
    memcpy(rx, rp, len);
    *rxSize = len;
    return 0;
}

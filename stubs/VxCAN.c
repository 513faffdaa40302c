/*
 * Stand-in for the VxCAN driver (VxCAN.dll) and its CAN module, a device that is not rebuilt.
 * Each port is looped back to itself: a frame sent on a port is queued in that port's receive
 * buffer and printed as one line on standard output. Only the calls that the program, the
 * example and the tests make are exported, with the signatures VxCAN_DotNET.cs declares.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define VxCAN_NoError      0
#define ERR_CANIN_EMPTY    1001
#define ERR_InvalidSetting 1005
#define ERR_VxCANPortError 1006

typedef struct Frame
{
    uint32_t ID;
    uint8_t Mode, RTR, Len;
    uint8_t Data[8];
    double TimeStamp;
    struct Frame *Next;
} Frame;

typedef struct
{
    int Open;
    double OpenTime;
    Frame *Head, *Tail;
} Port;

static Port Ports[256];
static pthread_mutex_t Lock = PTHREAD_MUTEX_INITIALIZER;

static double NowMs(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000.0 + ts.tv_nsec / 1000000.0;
}

static void ClearPort(Port *p)
{
    while (p->Head)
    {
        Frame *f = p->Head;
        p->Head = f->Next;
        free(f);
    }
    p->Tail = NULL;
}

uint32_t VxCAN_OpenCAN(uint8_t VxCANPort, uint32_t BaudRate)
{
    static const uint32_t Rates[] = { 10000, 20000, 50000, 100000, 125000, 250000, 500000, 800000, 1000000 };
    uint32_t stu = ERR_InvalidSetting;
    for (size_t i = 0; i < sizeof(Rates) / sizeof(Rates[0]); i++)
        if (Rates[i] == BaudRate) stu = VxCAN_NoError;
    if (stu != VxCAN_NoError) return stu;

    pthread_mutex_lock(&Lock);
    ClearPort(&Ports[VxCANPort]);
    Ports[VxCANPort].Open = 1;
    Ports[VxCANPort].OpenTime = NowMs();
    pthread_mutex_unlock(&Lock);
    return VxCAN_NoError;
}

uint32_t VxCAN_CloseCAN(uint8_t VxCANPort)
{
    pthread_mutex_lock(&Lock);
    ClearPort(&Ports[VxCANPort]);
    Ports[VxCANPort].Open = 0;
    pthread_mutex_unlock(&Lock);
    return VxCAN_NoError;
}

uint32_t VxCAN_Send(uint8_t VxCANPort, uint32_t ID, uint8_t Mode, uint8_t RTR, uint8_t Len, const uint8_t *Data)
{
    Port *p = &Ports[VxCANPort];
    pthread_mutex_lock(&Lock);
    if (!p->Open)
    {
        pthread_mutex_unlock(&Lock);
        return ERR_VxCANPortError;
    }
    Frame *f = calloc(1, sizeof(Frame));
    f->ID = ID;
    f->Mode = Mode;
    f->RTR = RTR;
    f->Len = Len;
    if (Data) memcpy(f->Data, Data, 8);
    f->TimeStamp = NowMs() - p->OpenTime;
    if (p->Tail) p->Tail->Next = f;
    else p->Head = f;
    p->Tail = f;

    printf("VxCAN port %u: ID=%X Mode=%u RTR=%u Len=%u Data=", VxCANPort, ID, Mode, RTR, Len);
    for (int i = 0; i < Len && i < 8; i++) printf(" %02X", f->Data[i]);
    printf("\n");
    fflush(stdout);
    pthread_mutex_unlock(&Lock);
    return VxCAN_NoError;
}

uint32_t VxCAN_Receive(uint8_t VxCANPort, uint32_t *ID, uint8_t *Mode, uint8_t *RTR, uint8_t *Len, uint8_t *Data, double *MsgTimeStamps)
{
    Port *p = &Ports[VxCANPort];
    pthread_mutex_lock(&Lock);
    uint32_t stu = !p->Open ? ERR_VxCANPortError : !p->Head ? ERR_CANIN_EMPTY : VxCAN_NoError;
    if (stu == VxCAN_NoError)
    {
        Frame *f = p->Head;
        p->Head = f->Next;
        if (!p->Head) p->Tail = NULL;
        *ID = f->ID;
        *Mode = f->Mode;
        *RTR = f->RTR;
        *Len = f->Len;
        if (Data) memcpy(Data, f->Data, f->Len < 8 ? f->Len : 8);
        *MsgTimeStamps = f->TimeStamp;
        free(f);
    }
    pthread_mutex_unlock(&Lock);
    return stu;
}

/*
 * Records which ConfigId flags are used, and IsAnySet queries them either by single ids or by
 * CompositeConfigId groups. Action channels can be enabled by Channel or by int, with or without
 * loop.
 */
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IProgramConfigService {
        void Set(ConfigId id);
        bool IsAnySet(params ConfigId[] ids);
        bool IsAnySet(params CompositeConfigId[] ids);
        void EanbleActionChannel(Channel ch);
        void EnableActionChannel(int ch);
        void EnableActionChannelLoop(Channel ch);
        void EnableActionChannelLoop(int ch);
        void AddFdPin(PinName pin);
    }
}
